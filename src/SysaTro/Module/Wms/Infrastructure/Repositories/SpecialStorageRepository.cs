/*
 * Reads special-storage rules: a list ordered by Id, the enabled rules, and a check of whether any
 * location is tagged with a rule's flag. Rules link to locations by the SpecialFlag text, not by
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.SpecialStorage.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class SpecialStorageRepository : RepositoryAbstract<SpecialStorageEntity>, ISpecialStorageRepository
    {
        public SpecialStorageRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<SpecialStorageEntity>> Query(SpecialStorageQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        public Task<IList<SpecialStorageEntity>> QuerySpecial()
            => Execute(null, async db => (IList<SpecialStorageEntity>)await Table(db)
                .Where(m => m.Enabled == Enabled.Enable)
                .OrderBy(m => m.Id)
                .ToListAsync());

        public Task<bool> ExistsChild(int id)
            => Execute(null, async db =>
            {
                var special = await Table(db).Where(m => m.Id == id).FirstOrDefaultAsync();
                // An unknown id, or a rule with no flag, returns false. Otherwise any location
                // whose SpecialFlag equals the rule's flag counts as a child.
                if (special == null || string.IsNullOrEmpty(special.SpecialFlag)) return false;
                var flag = special.SpecialFlag;
                return await Table<LocationEntity>(db).Where(m => m.SpecialFlag == flag).AnyAsync();
            });
    }
}
