namespace EvveNix
{
    /// <summary>
    /// Members run from 0 to 22 without gaps, and none is 0, so a default value means no operation.
    /// </summary>
    public enum OperateMode10
    {
        none = 0, //什么操作也不进行
        add = 1, //增加新记录，修改和删除可用于修改和删除检索出的记录
        edit = 2, //修改检索出的记录，增加和删除可们自动转化为增加和修改记录操作
        delete = 3, //删除检索出的记录，
        browse = 4, //浏览检索出的记录，一般只用于浏览和打印	
        export = 5, //导出
        import = 6, //导入
        audition = 7, //审核通过操作
        turndown = 8, //审核拒绝操作
        batchauditing = 9, //批量审核
        total = 10, //统计模式
        analysis = 11, //分析模式
        statchart = 12, //统计图模式
        handle = 13, //处理模式
        subscribe = 14, //订阅模式
        supervisor = 15, //超级管理员模式
        build = 16, //组卷
        update = 17, //更新
        init = 18, //初始化（管理）
        qt4 = 19, //全文检索
        qt5 = 20, //远程模式下加载
        print = 21,  // 打印状态
        permit = 22 //授权            
    }
}
