/*
 * Picks one of four operations on retrieved records, numbered 0 to 3.
 */
namespace EvveNix
{
    public enum OperateMode4
    {
        wopAppend = 0, //增加新记录，修改和删除可用于修改和删除检索出的记录
        wopEdit = 1, //修改检索出的记录，至于增加和删除可们自动转化为增加和修改记录操作
        wopDelete = 2, //删除检索出的记录，
        wopQuery = 3 //查询检索出的记录，至于增加、修改和删除都属于非法操作，
    }
}
