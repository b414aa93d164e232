/*
 * Reads transfer detail rows by passing the query model to the base repository's QueryPaged,
 * ordered by Id with no extra filter; the constructor hands the WMS context to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.TransferDetail;
using SysaTro.Module.Wms.Domain.TransferDetail.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class TransferDetailRepository : RepositoryAbstract<TransferDetailEntity>, ITransferDetailRepository
    {
        public TransferDetailRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<TransferDetailEntity>> Query(TransferDetailQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
