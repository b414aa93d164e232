/*
 * Gives inventory detail records a paged query through the shared repository base; the shaping
 * passed to QueryPaged with the model only orders rows by Id so each page is stable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.InventoryDetail.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class InventoryDetailRepository : RepositoryAbstract<InventoryDetailEntity>, IInventoryDetailRepository
    {
        public InventoryDetailRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<InventoryDetailEntity>> Query(InventoryDetailQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
