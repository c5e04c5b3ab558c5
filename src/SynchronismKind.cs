namespace EvveNix
{
    /// <summary>
    /// init is 0, so an unset value defaults to first-time synchronization.
    /// </summary>
    public enum SynchronismKind
    {
        init = 0,//客户端第一次是否同步所有数据
        alllocaldata = 1,//覆盖本地数据
        alllocalcode = 2,//保持本地代码
        daytoday = 3//每天同步一次
    }
}
