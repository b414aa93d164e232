/*
 * Reads inventory rows for listing, lot lookup and stock allocation. Query and QueryAll share
 * Filter for the optional LPN, Lottable04 and location conditions. The allocation conditions are
 * built once by Matches as an expression tree, so AllocateQuery can have LinqToDB turn them into
 * SQL while MatchAllocate compiles the same tree to test rows already in memory; both then sort by
 * Lottable02 and then Id. And and AndEqual join the conditions by rewriting parameters so every
 * piece refers to one lambda parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Location;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class InventoryRepository : RepositoryAbstract<InventoryEntity>, IInventoryRepository
    {
        public InventoryRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<InventoryEntity>> Query(InventoryQueryModel model)
            => QueryPaged(model, q => Filter(q, model).OrderBy(m => m.Id));

        public Task<IList<InventoryEntity>> QueryAll(InventoryQueryModel model)
            => Execute(null, async db => (IList<InventoryEntity>)await Filter(Table(db), model).OrderBy(m => m.Id).ToListAsync());

        /// <summary>
        /// Blocks the calling thread on the async query and returns the lowest-Id row with this
        /// lot, or null when there is none.
        /// </summary>
        public InventoryEntity QueryByLot(string lot)
            => Execute(null, db => Table(db).Where(m => m.Lot == lot).OrderBy(m => m.Id).FirstOrDefaultAsync()).GetAwaiter().GetResult();

        /// <summary>
        /// Rows matching the allocation conditions that still have an available quantity, oldest
        /// receipt date (Lottable02) first. Without AppendAllocate, rows already reserved for other
        /// orders (expected, allocated or picked quantity) are left out. ExLocationCode is filled
        /// with the code of the row's location.
        /// </summary>
        public Task<IList<InventoryEntity>> AllocateQuery(InventoryAllocateModel model)
            => Execute(null, async db =>
            {
                // Available quantity is Qty minus every reserved or pending amount, and it must be
                // strictly above zero; e.g. Qty 10, QtyAllocated 4 and PendingMoveIn 6 leave 0, so
                // that row is dropped.
                var q = Table(db).Where(Matches(model))
                    .Where(m => m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer - m.PendingMoveIn - m.ArchiveQty > 0);
                if (!model.AppendAllocate)
                {
                    // Only rows with no expected, allocated or picked quantity stay; QtyTransfer,
                    // PendingMoveIn and ArchiveQty are left to the availability test above.
                    q = q.Where(m => m.QtyExpected == 0 && m.QtyAllocated == 0 && m.QtyPicked == 0);
                }
                var list = await q.OrderBy(m => m.Lottable02).ThenBy(m => m.Id).ToListAsync();
                // Location codes come from one extra query over the distinct LocIds rather than
                // one lookup per row, and Distinct keeps the list short when many rows share a
                // location.
                var locIds = list.Select(m => m.LocId).Distinct().ToList();
                var codes = await db.GetTable<LocationEntity>()
                    .Where(m => locIds.Contains(m.Id))
                    .ToDictionaryAsync(m => m.Id, m => m.LocationCode);
                foreach (var item in list)
                {
                    // A row whose location is not found keeps whatever ExLocationCode it already
                    // had.
                    if (codes.TryGetValue(item.LocId, out var code)) item.ExLocationCode = code;
                }
                return (IList<InventoryEntity>)list;
            });

        /// <summary>
        /// The rows of the list that meet the allocation conditions, oldest receipt date first; the
        /// quantities are not checked, since the caller changes them on the same objects.
        /// </summary>
        public List<InventoryEntity> MatchAllocate(List<InventoryEntity> list, InventoryAllocateModel model)
        {
            // Compiling the tree that AllocateQuery sends to the database makes the in-memory test
            // use exactly the same conditions; the compile is done again on each call.
            var match = Matches(model).Compile();
            return list.Where(match).OrderBy(m => m.Lottable02).ThenBy(m => m.Id).ToList();
        }

        /// <summary>
        /// Each value is copied into a local before its lambda so the query holds that value; an
        /// empty LPN or Lottable04 and a null LocId add no condition.
        /// </summary>
        private static IQueryable<InventoryEntity> Filter(IQueryable<InventoryEntity> q, InventoryQueryModel model)
        {
            if (!string.IsNullOrEmpty(model.Lpn))
            {
                var lpn = model.Lpn;
                q = q.Where(m => m.Lpn == lpn);
            }
            if (!string.IsNullOrEmpty(model.Lottable04))
            {
                var lottable04 = model.Lottable04;
                q = q.Where(m => m.Lottable04 == lottable04);
            }
            if (model.LocId.HasValue)
            {
                var locId = model.LocId.Value;
                q = q.Where(m => m.LocId == locId);
            }
            return q;
        }

        /// <summary>
        /// The allocation conditions: each one set on the model must equal the row's value.
        /// </summary>
        private static Expression<Func<InventoryEntity, bool>> Matches(InventoryAllocateModel model)
        {
            // Starting from an always-true lambda lets every condition be And-ed on in turn; with
            // nothing set on the model every row matches.
            Expression<Func<InventoryEntity, bool>> result = m => true;
            // WhseId and AreaId are nullable, and a null, zero or negative value fails the
            // greater-than-zero test and is ignored.
            if (model.WhseId > 0)
            {
                var whseId = model.WhseId.Value;
                result = And(result, m => m.WhseId == whseId);
            }
            if (model.AreaId > 0)
            {
                var areaId = model.AreaId.Value;
                result = And(result, m => m.AreaId == areaId);
            }
            // HoldFlag and QcFlag take part whenever they have a value, zero included, unlike the
            // ids above.
            if (model.HoldFlag.HasValue)
            {
                var holdFlag = model.HoldFlag.Value;
                result = And(result, m => m.HoldFlag == holdFlag);
            }
            if (model.QcFlag.HasValue)
            {
                var qcFlag = model.QcFlag.Value;
                result = And(result, m => m.QcFlag == qcFlag);
            }
            // Each string condition is skipped when null or empty, so these conditions cannot
            // select rows whose column is empty.
            result = AndEqual(result, model.StorerKey, m => m.StorerKey);
            result = AndEqual(result, model.Sku, m => m.Sku);
            result = AndEqual(result, model.Lpn, m => m.Lpn);
            result = AndEqual(result, model.Ctn, m => m.Ctn);
            result = AndEqual(result, model.Lottable03, m => m.Lottable03);
            result = AndEqual(result, model.Lottable04, m => m.Lottable04);
            result = AndEqual(result, model.Lottable05, m => m.Lottable05);
            result = AndEqual(result, model.Lottable06, m => m.Lottable06);
            result = AndEqual(result, model.Lottable07, m => m.Lottable07);
            result = AndEqual(result, model.Lottable08, m => m.Lottable08);
            result = AndEqual(result, model.Lottable09, m => m.Lottable09);
            result = AndEqual(result, model.Lottable10, m => m.Lottable10);
            return result;
        }

        /// <summary>
        /// Builds column equals value from the selector's own body and parameter, e.g. m =&gt;
        /// m.Sku with "A1" gives m =&gt; m.Sku == "A1", then joins it onto left.
        /// </summary>
        private static Expression<Func<InventoryEntity, bool>> AndEqual(Expression<Func<InventoryEntity, bool>> left, string value,
            Expression<Func<InventoryEntity, string>> column)
        {
            if (string.IsNullOrEmpty(value)) return left;
            var equal = Expression.Equal(column.Body, Expression.Constant(value, typeof(string)));
            return And(left, Expression.Lambda<Func<InventoryEntity, bool>>(equal, column.Parameters));
        }

        /// <summary>
        /// Two lambdas have separate parameter objects even when both are called m, so the right
        /// body is moved onto the left parameter to make one valid lambda joined with AndAlso.
        /// </summary>
        private static Expression<Func<InventoryEntity, bool>> And(Expression<Func<InventoryEntity, bool>> left,
            Expression<Func<InventoryEntity, bool>> right)
        {
            var rightBody = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<InventoryEntity, bool>>(Expression.AndAlso(left.Body, rightBody), left.Parameters);
        }

        /// <summary>
        /// Swaps one parameter expression for another by reference and copies the rest of the tree
        /// as it is.
        /// </summary>
        private sealed class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node) => node == _from ? _to : node;
        }
    }
}
