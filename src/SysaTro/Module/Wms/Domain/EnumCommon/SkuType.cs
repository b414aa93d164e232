/*
 * Material kind. Container and Tray share 3; Mixed and MultipleSku share 5.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 物料类型
    /// </summary>
    public enum SkuType
    {
        Material = 1,

        Consumable = 2,

        Container = 3,
        Tray = 3,

        Package = 4,

        Mixed = 5,
        MultipleSku = 5
    }
}
