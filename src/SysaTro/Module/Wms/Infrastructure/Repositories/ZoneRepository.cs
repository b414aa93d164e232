/*
 * Reads zones, either through QueryPaged or all at once, and checks whether a zone still holds
 * locations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Zone.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class ZoneRepository : RepositoryAbstract<ZoneEntity>, IZoneRepository
    {
        public ZoneRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<ZoneEntity>> Query(ZoneQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// Ignores the model and returns every zone row ordered by Id, without going through
        /// QueryPaged.
        /// </summary>
        public Task<IList<ZoneEntity>> QueryAll(ZoneQueryModel model)
            => Execute(null, async db => (IList<ZoneEntity>)await Table(db).OrderBy(m => m.Id).ToListAsync());

        /// <summary>
        /// True when any location's ZoneId equals the id; a zone with no locations returns false.
        /// </summary>
        public Task<bool> ExistsChild(int id)
            => Execute(null, db => Table<LocationEntity>(db).Where(m => m.ZoneId == id).AnyAsync());
    }
}
