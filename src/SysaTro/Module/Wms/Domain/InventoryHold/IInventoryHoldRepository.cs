using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryHold.Models;

namespace SysaTro.Module.Wms.Domain.InventoryHold
{
    /// <summary>
    /// 库存冻结仓储
    /// </summary>
    public interface IInventoryHoldRepository : IRepository<InventoryHoldEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<InventoryHoldEntity>> Query(InventoryHoldQueryModel model);
    }
}
