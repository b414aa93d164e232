/*
 * Gives inventory hold records a paged query through the shared repository base, where the shaping
 * passed to QueryPaged only orders rows by Id for stable pages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryHold;
using SysaTro.Module.Wms.Domain.InventoryHold.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class InventoryHoldRepository : RepositoryAbstract<InventoryHoldEntity>, IInventoryHoldRepository
    {
        public InventoryHoldRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<InventoryHoldEntity>> Query(InventoryHoldQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
