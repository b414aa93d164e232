/*
 * Reads shipment headers for allocation. QueryAutoAllocate and QueryPreAllocate both delegate to
 * QueryOpenLines, which joins headers to detail lines and keeps idle headers whose lines still
 * have quantity to allocate. It returns one header-based row per line through ForLine. ExistsChild
 * reports whether a logistics task sourced from the shipment's key is still open.
 * QueryIdsByShipmentQueryModel and QueryOpenLines block on their async query and return plain
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.ShipmentDetail;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class ShipmentRepository : RepositoryAbstract<ShipmentEntity>, IShipmentRepository
    {
        /// <summary>
        /// 未在执行的执行标识（可分配）
        /// </summary>
        private static readonly List<ExecuteFlag> IdleFlags = new List<ExecuteFlag> { ExecuteFlag.NotExecute, ExecuteFlag.Default, ExecuteFlag.Free, ExecuteFlag.None };

        /// <summary>
        /// 已结案的物流任务状态
        /// </summary>
        private static readonly List<LogisticsStatus> ClosedStatuses = new List<LogisticsStatus>
        {
            LogisticsStatus.Closed, LogisticsStatus.Finished, LogisticsStatus.TaskFinished, LogisticsStatus.Cancel, LogisticsStatus.TaskCancel
        };

        public ShipmentRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<ShipmentEntity>> Query(ShipmentQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// Tasks are matched by comparing the ShipmentKey text with SourceOrder. Any status not
        /// listed in ClosedStatuses counts as open, and an unknown id yields false.
        /// </summary>
        public Task<bool> ExistsChild(long id)
            => Execute(null, db => (from s in Table(db)
                                    join t in Table<LogisticsTaskEntity>(db) on s.ShipmentKey equals t.SourceOrder
                                    where s.Id == id && !ClosedStatuses.Contains(t.LogisticsStatus)
                                    select t.Id).AnyAsync());

        public List<ShipmentEntity> QueryAutoAllocate(ShipmentQueryModel model) => QueryOpenLines(model);

        public List<ShipmentEntity> QueryPreAllocate(ShipmentQueryModel model) => QueryOpenLines(model);

        public List<ShipmentEntity> QueryIdsByShipmentQueryModel(ShipmentNosQueryModel model)
        {
            // A null Ids list becomes an empty one, so the Contains filter matches nothing and an
            // empty list is returned.
            var ids = model.Ids ?? new List<long>();
            // GetAwaiter().GetResult() blocks the calling thread until the query finishes and
            // rethrows its exception directly rather than wrapped in an AggregateException.
            return Execute<List<ShipmentEntity>>(null, db => Table(db).Where(m => ids.Contains(m.Id)).OrderBy(m => m.Id).ToListAsync())
                .GetAwaiter().GetResult();
        }

        /// <summary>
        /// 表头未在执行、明细仍有待分配数量的明细行（按单头、行号排序），OpenQty 置为待分配数量
        /// </summary>
        private List<ShipmentEntity> QueryOpenLines(ShipmentQueryModel model)
            => Execute<List<ShipmentEntity>>(null, async db =>
            {
                // A line is open when original + adjusted - pre-allocated - allocated - picked -
                // shipped is above zero: 10 + 2 - 3 - 4 - 0 - 0 = 5 keeps the line. An Id of 0 or
                // less, or an empty ShipmentKey, in the model switches that filter off.
                var rows = await (from h in Table(db)
                                  join d in Table<ShipmentDetailEntity>(db) on h.Id equals d.ParentId
                                  where IdleFlags.Contains(h.ExecuteFlag)
                                        && d.OriginalQty + d.AdjustedQty - d.QtypreAllocated - d.Qtyallocated - d.QtyPicked - d.ShippedQty > 0
                                  select new { h, d })
                    .Where(r => model.Id <= 0 || r.h.Id == model.Id)
                    .Where(r => string.IsNullOrEmpty(model.ShipmentKey) || r.h.ShipmentKey == model.ShipmentKey)
                    .OrderBy(r => r.h.Id).ThenBy(r => r.d.ShipmentLine).ThenBy(r => r.d.Id)
                    .ToListAsync();
                return rows.Select(r =>
                {
                    // The same formula is recomputed in memory so each returned line carries its
                    // open quantity, such as the 5 above.
                    r.d.OpenQty = r.d.OriginalQty + r.d.AdjustedQty - r.d.QtypreAllocated - r.d.Qtyallocated - r.d.QtyPicked - r.d.ShippedQty;
                    return r.h.ForLine(r.d);
                }).ToList();
            }).GetAwaiter().GetResult();
    }
}
