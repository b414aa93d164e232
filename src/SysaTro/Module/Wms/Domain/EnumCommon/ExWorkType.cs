namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 外部作业类型
    /// </summary>
    public enum ExWorkType
    {
        Sys = 1,

        Ordemaking = 2
    }
}
