/*
 * Reads storage locations for paged and full listings, station lists, lookup by id and the choice
 * of one empty location to put goods into, and clears a storage mark across a warehouse area.
 * Filter holds the optional conditions shared by every read except QueryById. QueryEmptyLocation
 * adds its own availability and special-material rules on top of Filter and returns the first
 * location in pick order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class LocationRepository : RepositoryAbstract<LocationEntity>, ILocationRepository
    {
        public LocationRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<LocationEntity>> Query(LocationQueryModel model)
            => QueryPaged(model, q => Filter(q, model).OrderBy(m => m.Id));

        public Task<IList<LocationEntity>> QueryAll(LocationQueryModel model)
            => Execute(null, async db => (IList<LocationEntity>)await Filter(Table(db), model).OrderBy(m => m.Id).ToListAsync());

        /// <summary>
        /// Station locations are those with a StationCode that is neither null nor empty; the other
        /// listing conditions come from Filter.
        /// </summary>
        public Task<IList<LocationEntity>> QueryStation(LocationQueryModel model)
            => QueryPaged(model, q => Filter(q, model).Where(m => m.StationCode != null && m.StationCode != "").OrderBy(m => m.Id));

        public Task<LocationEntity> QueryById(int id) => GetAsync(id);

        /// <summary>
        /// 空储位：启用、非站台、无容器、未被任务/盘点占用；按拣货顺序、层、列、排取第一个
        /// </summary>
        public LocationEntity QueryEmptyLocation(LocationQueryModel model)
            => Execute(null, db =>
            {
                // A location qualifies only when enabled, not a station, holding no LPN and not in
                // one of the listed TakeUpType states; any TakeUpType not named here counts as
                // free.
                var q = Filter(Table(db), model)
                    .Where(m => m.Enabled == Enabled.Enable
                                && (m.StationCode == null || m.StationCode == "")
                                && (m.Lpn == null || m.Lpn == "")
                                && m.TakeUpType != TakeUpType.In && m.TakeUpType != TakeUpType.Out
                                && m.TakeUpType != TakeUpType.Move && m.TakeUpType != TakeUpType.Allocate
                                && m.TakeUpType != TakeUpType.StockTake && m.TakeUpType != TakeUpType.IS_WAIT
                                && m.TakeUpType != TakeUpType.储位被占用 && m.TakeUpType != TakeUpType.Occupied
                                && m.TakeUpType != TakeUpType.PreOccupy && m.TakeUpType != TakeUpType.StackerOccupy
                                && m.TakeUpType != TakeUpType.isAllocation && m.TakeUpType != TakeUpType.ReservationOut);
                // With Special Yes and none of ProductGroup, SkuGroup or Sku set, flags is empty,
                // nothing matches and null comes back; with Special unset no SpecialFlag condition
                // is added.
                if (model.Special == YesOrNo.Yes)
                {
                    // 特殊物料只放存储标记等于其产品组、物料组或物料编码的储位
                    var flags = new[] { model.ProductGroup, model.SkuGroup, model.Sku }.Where(f => !string.IsNullOrEmpty(f)).ToList();
                    q = q.Where(m => flags.Contains(m.SpecialFlag));
                }
                else if (model.Special == YesOrNo.No)
                {
                    // Ordinary material goes only to locations that carry no storage mark.
                    q = q.Where(m => m.SpecialFlag == null || m.SpecialFlag == "");
                }
                // Lowest PickOrder wins, then Layer, Column and Row, with Id as the last
                // tie-breaker so the same call picks the same location; the calling thread waits
                // for the result.
                return q.OrderBy(m => m.PickOrder).ThenBy(m => m.Layer).ThenBy(m => m.Column).ThenBy(m => m.Row).ThenBy(m => m.Id)
                    .FirstOrDefaultAsync();
            }).GetAwaiter().GetResult();

        /// <summary>
        /// Sets SpecialFlag to empty on every location of the warehouse and area carrying that
        /// mark; the result is true for any reported count of zero or more, so it does not show
        /// whether a row changed.
        /// </summary>
        public Task<bool> ClearSpecialFlag(int whseId, int areaId, string specialFlag, IUnitOfWork uow = null)
            => Write(uow, async db => await Table(db)
                .Where(m => m.WhseId == whseId && m.AreaId == areaId && m.SpecialFlag == specialFlag)
                .Set(m => m.SpecialFlag, string.Empty)
                .UpdateAsync() >= 0);

        /// <summary>
        /// Each value that is set adds one equality joined by AND; these lambdas read the model's
        /// properties, so the model itself is captured in the query.
        /// </summary>
        private static IQueryable<LocationEntity> Filter(IQueryable<LocationEntity> q, LocationQueryModel model)
        {
            if (model.AreaId.HasValue) q = q.Where(m => m.AreaId == model.AreaId.Value);
            if (model.ZoneId.HasValue) q = q.Where(m => m.ZoneId == model.ZoneId.Value);
            if (model.Lane.HasValue) q = q.Where(m => m.Lane == model.Lane.Value);
            if (model.Column.HasValue) q = q.Where(m => m.Column == model.Column.Value);
            if (model.Layer.HasValue) q = q.Where(m => m.Layer == model.Layer.Value);
            if (!string.IsNullOrEmpty(model.Grid)) q = q.Where(m => m.Grid == model.Grid);
            if (!string.IsNullOrEmpty(model.Group)) q = q.Where(m => m.Group == model.Group);
            if (!string.IsNullOrEmpty(model.StationCode)) q = q.Where(m => m.StationCode == model.StationCode);
            if (model.LocationType.HasValue) q = q.Where(m => m.LocationType == model.LocationType.Value);
            if (model.LocationSize.HasValue) q = q.Where(m => m.LocationSize == model.LocationSize.Value);
            if (model.InsideOrOutside.HasValue) q = q.Where(m => m.InsideOrOutside == model.InsideOrOutside.Value);
            if (model.Enabled.HasValue) q = q.Where(m => m.Enabled == model.Enabled.Value);
            return q;
        }
    }
}
