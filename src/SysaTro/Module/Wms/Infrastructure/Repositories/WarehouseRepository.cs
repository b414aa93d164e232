/*
 * Reads warehouses and tells whether a warehouse still has areas attached through their WhseId.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Warehouse;
using SysaTro.Module.Wms.Domain.Warehouse.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class WarehouseRepository : RepositoryAbstract<WarehouseEntity>, IWarehouseRepository
    {
        public WarehouseRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<WarehouseEntity>> Query(WarehouseQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// Any area whose WhseId equals the id makes this true. An id with no areas, or one that
        /// names no warehouse, returns false.
        /// </summary>
        public Task<bool> ExistsChild(int id)
            => Execute(null, db => Table<AreaEntity>(db).Where(m => m.WhseId == id).AnyAsync());
    }
}
