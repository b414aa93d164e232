/*
 * Location size. Small and SMALL are both 1; Big is 2.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 储位尺寸
    /// </summary>
    public enum LocationSize
    {
        Small = 1,
        SMALL = 1,

        Big = 2
    }
}
