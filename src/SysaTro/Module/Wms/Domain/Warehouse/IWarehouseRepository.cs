using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Warehouse.Models;

namespace SysaTro.Module.Wms.Domain.Warehouse
{
    /// <summary>
    /// 仓库仓储
    /// </summary>
    public interface IWarehouseRepository : IRepository<WarehouseEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<WarehouseEntity>> Query(WarehouseQueryModel model);

        /// <summary>
        /// 是否存在库区
        /// </summary>
        Task<bool> ExistsChild(int id);
    }
}
