/*
 * Allocation type, with the single member ManagedStorage valued 1.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 分配类型
    /// </summary>
    public enum AllocateType
    {
        ManagedStorage = 1
    }
}
