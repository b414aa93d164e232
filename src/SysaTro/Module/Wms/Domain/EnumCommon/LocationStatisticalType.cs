/*
 * Location statistics type, with the single value Ordinary (1).
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 储位统计类型
    /// </summary>
    public enum LocationStatisticalType
    {
        Ordinary = 1
    }
}
