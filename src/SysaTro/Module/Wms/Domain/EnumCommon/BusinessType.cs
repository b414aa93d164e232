namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 业务类型
    /// </summary>
    public enum BusinessType
    {
        Create = 1
    }
}
