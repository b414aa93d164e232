/*
 * Location category. There is no 0 member, so an uninitialized field has no name.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 储位类别
    /// </summary>
    public enum LocationCategory
    {
        Static = 1,

        动储区 = 2,

        混储区 = 3,
        Storage = 3,

        高储区 = 4
    }
}
