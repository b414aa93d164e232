namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 物流路线节点类型
    /// </summary>
    public enum NodeType
    {
        None = 0,

        First = 1,

        Middle = 2,
        中间路段 = 2,

        Last = 3,
        末端路段 = 3,
        StationEndStation = 3,

        OutNode = 4,

        InNode = 5,

        TaskPoint = 6,

        SubTask = 7,

        物理结点 = 8
    }
}
