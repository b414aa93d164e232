using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryDetail.Models;

namespace SysaTro.Module.Wms.Domain.InventoryDetail
{
    /// <summary>
    /// 库存明细仓储
    /// </summary>
    public interface IInventoryDetailRepository : IRepository<InventoryDetailEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<InventoryDetailEntity>> Query(InventoryDetailQueryModel model);
    }
}
