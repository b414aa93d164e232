/*
 * Gives message backup records a paged query through the shared repository base, where the shaping
 * passed to QueryPaged only orders rows by Id for stable pages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.MessageBackup;
using SysaTro.Module.Wms.Domain.MessageBackup.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class MessageBackupRepository : RepositoryAbstract<MessageBackupEntity>, IMessageBackupRepository
    {
        public MessageBackupRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<MessageBackupEntity>> Query(MessageBackupQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
