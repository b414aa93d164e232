/*
 * Gives picking detail records a paged query through the shared repository base, where the shaping
 * passed to QueryPaged only orders rows by Id for stable pages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.PickingDetail;
using SysaTro.Module.Wms.Domain.PickingDetail.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class PickingDetailRepository : RepositoryAbstract<PickingDetailEntity>, IPickingDetailRepository
    {
        public PickingDetailRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<PickingDetailEntity>> Query(PickingDetailQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
