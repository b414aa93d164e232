/*
 * Reads shipment detail rows; its single query hands the model to the base repository's
 * QueryPaged, ordered by Id, with no filter of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.ShipmentDetail;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class ShipmentDetailRepository : RepositoryAbstract<ShipmentDetailEntity>, IShipmentDetailRepository
    {
        public ShipmentDetailRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<ShipmentDetailEntity>> Query(ShipmentDetailQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
