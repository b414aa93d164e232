/*
 * Reads storage area rows: a paged list and a full list, both ordered by Id, plus a check for
 * whether any storage zone row still points at a given area.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Area.Models;
using SysaTro.Module.Wms.Domain.Zone;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class AreaRepository : RepositoryAbstract<AreaEntity>, IAreaRepository
    {
        public AreaRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<AreaEntity>> Query(AreaQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        public Task<IList<AreaEntity>> QueryAll(AreaQueryModel model)
            => Execute(null, async db => (IList<AreaEntity>)await Table(db).OrderBy(m => m.Id).ToListAsync());

        /// <summary>
        /// True as soon as one zone row carries this AreaId, since ZoneEntity.AreaId is what ties a
        /// zone to its area; no row is loaded.
        /// </summary>
        public Task<bool> ExistsChild(int id)
            => Execute(null, db => Table<ZoneEntity>(db).Where(m => m.AreaId == id).AnyAsync());
    }
}
