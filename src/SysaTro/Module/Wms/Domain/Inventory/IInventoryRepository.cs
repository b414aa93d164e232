using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Inventory.Models;

namespace SysaTro.Module.Wms.Domain.Inventory
{
    /// <summary>
    /// 库存仓储
    /// </summary>
    public interface IInventoryRepository : IRepository<InventoryEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<InventoryEntity>> Query(InventoryQueryModel model);

        /// <summary>
        /// 查询全部（不分页）
        /// </summary>
        Task<IList<InventoryEntity>> QueryAll(InventoryQueryModel model);

        /// <summary>
        /// 按库存批次查询
        /// </summary>
        InventoryEntity QueryByLot(string lot);

        /// <summary>
        /// 查询可分配库存（先进先出）
        /// </summary>
        Task<IList<InventoryEntity>> AllocateQuery(InventoryAllocateModel model);

        /// <summary>
        /// 从已查出的库存中筛选符合分配条件的库存
        /// </summary>
        List<InventoryEntity> MatchAllocate(List<InventoryEntity> list, InventoryAllocateModel model);
    }
}
