/*
 * Reads message log entries: a paged list ordered by Id, and every entry of one message number in
 * time order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.MessageLog;
using SysaTro.Module.Wms.Domain.MessageLog.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class MessageLogRepository : RepositoryAbstract<MessageLogEntity>, IMessageLogRepository
    {
        public MessageLogRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<MessageLogEntity>> Query(MessageLogQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// Not paged, so all entries of the message come back, ordered by CreatedTime with Id
        /// breaking ties between entries written at the same time.
        /// </summary>
        public Task<IList<MessageLogEntity>> GetMessageLogInfo(MessageLogFormQueryModel model)
            => Execute(null, async db => (IList<MessageLogEntity>)await Table(db)
                .Where(m => m.MessageNo == model.MessageNo)
                .OrderBy(m => m.CreatedTime).ThenBy(m => m.Id)
                .ToListAsync());
    }
}
