namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 库存处理类型
    /// </summary>
    public enum InvHandleType
    {
    }
}
