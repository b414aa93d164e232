/*
 * Gives facility records a paged query through the shared repository base, with the shaping passed
 * to QueryPaged limited to ordering rows by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Facility.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class FacilityRepository : RepositoryAbstract<FacilityEntity>, IFacilityRepository
    {
        public FacilityRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<FacilityEntity>> Query(FacilityQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
