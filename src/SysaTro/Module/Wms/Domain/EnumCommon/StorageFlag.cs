namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 入库标识
    /// </summary>
    public enum StorageFlag
    {
        No = 0
    }
}
