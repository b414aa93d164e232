/*
 * Blacklist check kind for a station: Load is 1 and Discharge is 2.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 站点黑名单校验类型
    /// </summary>
    public enum BlacklistChekType
    {
        Load = 1,

        Discharge = 2
    }
}
