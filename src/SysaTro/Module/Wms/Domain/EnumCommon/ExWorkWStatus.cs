namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 外部作业状态
    /// </summary>
    public enum ExWorkWStatus
    {
        OrderPlaced = 10,

        AssignedTask = 20,

        InTransit = 30
    }
}
