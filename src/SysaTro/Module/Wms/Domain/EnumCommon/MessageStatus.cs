namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 报文状态
    /// </summary>
    public enum MessageStatus
    {
        Default = 0
    }
}
