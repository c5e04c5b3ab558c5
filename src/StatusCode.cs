/*
 * Names HTTP status codes as strings: each static field holds a code's digits, under the number
 * with an underscore in front, since an identifier can't start with a digit.
 */
namespace EvveNix
{
    /// <summary>
    /// Has no instance state; fields are read through the class name, e.g. StatusCode._404.
    /// </summary>
    public class StatusCode
    {
        public static string _200 = "200";//请求完成
        public static string _201 = "201";//请求完成且创建一个资源
        public static string _202 = "202";//请求已经收到但未处理完成,通常用于异步操作
        public static string _204 = "204";//请求完成,但并未创建资源
        public static string _400 = "400";//请求错误
        public static string _401 = "401";//未授权
        public static string _403 = "403";//请求资源被拒绝
        public static string _404 = "404";//资源不存在
        public static string _406 = "406";//请求资源的MIME类型和服务器支持的不一致
        public static string _407 = "407";//需要代理服务器认证
        public static string _408 = "408";//请求超时
        public static string _410 = "410";//请求的资源已经被永久性地转移
        public static string _422 = "422";//客户端提交的请求不可用
        public static string _500 = "500";//服务器遇到不可预料的情况
        public static string _502 = "502";//服务器在充当网关或代理时遇到错误
        public static string _503 = "503";//服务器超负载
        public static string _504 = "504";//网关超时

    }
}
