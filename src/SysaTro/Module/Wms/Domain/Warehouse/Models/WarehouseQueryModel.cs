using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Warehouse.Models
{
    /// <summary>
    /// 仓库查询模型
    /// </summary>
    public class WarehouseQueryModel : QueryModel
    {
    }
}
