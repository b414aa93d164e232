/*
 * Gives inventory move records a paged query through the shared repository base, where the shaping
 * passed to QueryPaged only orders rows by Id for stable pages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryMove;
using SysaTro.Module.Wms.Domain.InventoryMove.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class InventoryMoveRepository : RepositoryAbstract<InventoryMoveEntity>, IInventoryMoveRepository
    {
        public InventoryMoveRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<InventoryMoveEntity>> Query(InventoryMoveQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
