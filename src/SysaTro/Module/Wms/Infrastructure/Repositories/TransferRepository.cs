/*
 * Reads transfer headers by passing the query model to the base repository's QueryPaged, ordered
 * by Id with no filter of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.Transfer.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class TransferRepository : RepositoryAbstract<TransferEntity>, ITransferRepository
    {
        public TransferRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<TransferEntity>> Query(TransferQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
