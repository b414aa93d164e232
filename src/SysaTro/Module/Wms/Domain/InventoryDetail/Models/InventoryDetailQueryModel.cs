using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.InventoryDetail.Models
{
    /// <summary>
    /// 库存明细查询模型
    /// </summary>
    public class InventoryDetailQueryModel : QueryModel
    {
    }
}
