/*
 * Reads palletizing records as a paged list ordered by Id, and checks whether a pallet is still
 * tied to an unfinished logistics task for its receipt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Palletize.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class PalletizeRepository : RepositoryAbstract<PalletizeEntity>, IPalletizeRepository
    {
        public PalletizeRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<PalletizeEntity>> Query(PalletizeQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// True when an unfinished logistics task carries this pallet's LPN for its receipt.
        /// </summary>
        public Task<bool> ExistsChild(long id)
            => Execute(null, async db =>
            {
                // The pallet row is read first for its LPN and ReceiptKey; a missing row or one
                // without an LPN gives false without querying tasks.
                var palletize = await Table(db).Where(m => m.Id == id).FirstOrDefaultAsync();
                if (palletize == null || string.IsNullOrEmpty(palletize.Lpn)) return false;
                // A task counts when it is not deleted, has the same LPN, its SourceOrder equals
                // the pallet's ReceiptKey, and its status comes before TaskFinished in enum order.
                return await db.GetTable<LogisticsTaskEntity>().AnyAsync(m => !m.Deleted && m.Lpn == palletize.Lpn
                    && m.SourceOrder == palletize.ReceiptKey && m.LogisticsStatus < LogisticsStatus.TaskFinished);
            });
    }
}
