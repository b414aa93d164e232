/*
 * Gives message backup headers a paged query through the shared repository base, where the shaping
 * passed to QueryPaged with the model only orders rows by Id so pages stay stable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.MessageBackupHeader;
using SysaTro.Module.Wms.Domain.MessageBackupHeader.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class MessageBackupHeaderRepository : RepositoryAbstract<MessageBackupHeaderEntity>, IMessageBackupHeaderRepository
    {
        public MessageBackupHeaderRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<MessageBackupHeaderEntity>> Query(MessageBackupHeaderQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
