/*
 * Partner types are stored as explicit numbers, and no member is zero.
 */
namespace SysaTro.Module.Wms.Domain.StorerMasterData
{
    /// <summary>
    /// 贸易伙伴类型
    /// </summary>
    public enum StorerType
    {
        Cargoowner = 1,
        Customer = 2
    }
}
