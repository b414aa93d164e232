using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryMove.Models;

namespace SysaTro.Module.Wms.Domain.InventoryMove
{
    /// <summary>
    /// 库存移动仓储
    /// </summary>
    public interface IInventoryMoveRepository : IRepository<InventoryMoveEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<InventoryMoveEntity>> Query(InventoryMoveQueryModel model);
    }
}
