using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.InventoryHold.Models
{
    /// <summary>
    /// 库存冻结查询模型
    /// </summary>
    public class InventoryHoldQueryModel : QueryModel
    {
    }
}
