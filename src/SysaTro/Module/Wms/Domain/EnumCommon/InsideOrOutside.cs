/*
 * Inner or outer side. Middle adds a third value, 3, beyond the two in the summary.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 内外侧 1：内侧 2：外侧
    /// </summary>
    public enum InsideOrOutside
    {
        Inside = 1,
        Indoor = 1,
        内 = 1,

        Outside = 2,
        Outdoor = 2,
        外 = 2,

        Middle = 3
    }
}
