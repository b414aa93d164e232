using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.InventoryMove.Models
{
    /// <summary>
    /// 库存移动查询模型
    /// </summary>
    public class InventoryMoveQueryModel : QueryModel
    {
    }
}
