/*
 * Thin wrappers around Newtonsoft.Json that turn objects into JSON text and back, all with the
 * library's default settings.
 */
using System.Collections.Generic;
using System.IO;

namespace EvveNix
{
    /// <summary>
    /// 对象转为json
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 把对象序列化为json
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string SerializeObject(object o)
        {
            // Default settings: no indentation, and properties holding null are included.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(o);
            return json;
        }

        /// <summary>
        /// JSON文本转对象,泛型方法
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">JSON文本</param>
        /// <returns>对象实体</returns>
        public static T DeserializeJsonToObject<T>(string json) where T : class
        {
            Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
            StringReader sr = new StringReader(json);
            // Malformed JSON throws from the reader, and a JSON null literal gives null.
            object o = serializer.Deserialize(new Newtonsoft.Json.JsonTextReader(sr), typeof(T));
            // The as cast turns a result that is not a T into null instead of throwing.
            T t = o as T;
            return t;
        }

        /// <summary>
        /// JSON文本转对象列表,泛型方法
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">序列化的json</param>
        /// <returns>对象实体</returns>
        public static List<T> DeserializeJsonToList<T>(string json) where T : class
        {
            Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
            StringReader sr = new StringReader(json);
            // Expects a JSON array; a null literal returns null rather than an empty list.
            object o = serializer.Deserialize(new Newtonsoft.Json.JsonTextReader(sr), typeof(List<T>));
            List<T> list = o as List<T>;
            return list;
        }

        /// <summary>
        /// 反序列化JSON到给定的匿名对象.
        /// </summary>
        /// <typeparam name="T">匿名对象类型</typeparam>
        /// <param name="json">json字符串</param>
        /// <param name="anonymousTypeObject">匿名对象</param>
        /// <returns>匿名对象</returns>
        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject)
        {
            // The anonymous object only supplies its type for inference; its property values are
            // not used in the result.
            T t = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(json, anonymousTypeObject);
            return t;
        }
    }
}
