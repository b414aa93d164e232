/*
 * Inventory filter: 0 none, 1 PO, 2 SO.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 库存过滤方式
    /// </summary>
    public enum InventoryFilter
    {
        None = 0,

        PO = 1,

        SO = 2
    }
}
