namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 物流路段类型. The route's end segment (the one at storage: first of an outbound route, last of an
    /// inbound one, or a single hand-built segment) goes by several names that share one value.
    /// </summary>
    public enum NodeType
    {
        None = 0,
        First = 0,
        Last = 0,
        末端路段 = 0,
        StationEndStation = 0,
        OutNode = 0,

        Middle = 2,
        中间路段 = 2,

        InNode = 5,

        TaskPoint = 6,

        SubTask = 7
    }
}
