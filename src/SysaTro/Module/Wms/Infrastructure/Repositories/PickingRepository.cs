/*
 * Reads picking records, checks whether a picking row still has logistics tasks that are not
 * closed, and builds the task detail list for rows with allocated quantity by joining inventory
 * detail and inventory on the lot.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Picking.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class PickingRepository : RepositoryAbstract<PickingEntity>, IPickingRepository
    {
        /// <summary>
        /// 已结案的物流任务状态
        /// </summary>
        private static readonly List<LogisticsStatus> ClosedStatuses = new List<LogisticsStatus>
        {
            LogisticsStatus.Closed, LogisticsStatus.Finished, LogisticsStatus.TaskFinished, LogisticsStatus.Cancel, LogisticsStatus.TaskCancel
        };

        public PickingRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<PickingEntity>> Query(PickingQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// A task belongs to the picking row when its SourceOrder equals the row's ShipmentKey and
        /// its LPN matches; one such task with a status outside ClosedStatuses makes the result
        /// true.
        /// </summary>
        public Task<bool> ExistsChild(long id)
            => Execute(null, db => (from p in Table(db)
                                    join t in Table<LogisticsTaskEntity>(db) on new { Order = p.ShipmentKey, p.Lpn } equals new { Order = t.SourceOrder, t.Lpn }
                                    where p.Id == id && !ClosedStatuses.Contains(t.LogisticsStatus)
                                    select t.Id).AnyAsync());

        public Task<IList<PickingEntity>> PickingTaskList(PickingQueryModel model)
            => Execute(null, async db =>
            {
                // The inner join on inventory detail drops picking rows with no detail for their
                // lot and repeats a row once per matching detail; inventory is left-joined, so a
                // missing inventory row gives InventoryId 0, and several inventory rows for one
                // lot also repeat it.
                var rows = await (from p in Table(db)
                                  join d in Table<InventoryDetailEntity>(db) on p.Lot equals d.InventoryLot
                                  from i in Table<InventoryEntity>(db).Where(i => i.Lot == p.Lot).DefaultIfEmpty()
                                  where p.QtyAllocated > 0 && d.Enabled != Enabled.DISABLE
                                  orderby p.Id, d.Id
                                  select new { p, d, InventoryId = i == null ? 0 : i.Id })
                    .ToListAsync();
                // Each joined row becomes one entity from ForTaskDetail with its detail and
                // inventory id, kept in picking Id then detail Id order.
                return (IList<PickingEntity>)rows.Select(r => r.p.ForTaskDetail(r.d, r.InventoryId)).ToList();
            });
    }
}
