/*
 * Reads transmit log rows by passing the query model to the base repository's QueryPaged, ordered
 * by Id, adding no filter of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Domain.TransmitLog.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class TransmitLogRepository : RepositoryAbstract<TransmitLogEntity>, ITransmitLogRepository
    {
        public TransmitLogRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<TransmitLogEntity>> Query(TransmitLogQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
