/*
 * Reads stocktakes: a list ordered by Id, and a task list of pending stocktakes. Each task row is
 * enriched with the counted location's code and LPN and the area's name, copied onto extra fields
 * of the StocktakeEntity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Stocktake;
using SysaTro.Module.Wms.Domain.Stocktake.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class StocktakeRepository : RepositoryAbstract<StocktakeEntity>, IStocktakeRepository
    {
        public StocktakeRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<StocktakeEntity>> Query(StocktakeQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        public async Task<IList<StocktakeEntity>> StockTakeTaskList(StocktakeQueryModel model)
        {
            // Location and area are left joins, so a stocktake whose location or area is missing
            // still appears with those values null. A null or empty StockTakeKey, or an
            // InventoryLocId of 0 or less, switches that filter off.
            var rows = await QueryPaged(model, db =>
                from s in Table(db)
                from l in Table<LocationEntity>(db).Where(l => l.Id == s.InventoryLocId).DefaultIfEmpty()
                from a in Table<AreaEntity>(db).Where(a => a.Id == s.AreaId).DefaultIfEmpty()
                where s.StockTakeStatus == StockTakeStatus.Pending
                      && (string.IsNullOrEmpty(model.StockTakeKey) || s.StockTakeKey == model.StockTakeKey)
                      && (model.InventoryLocId <= 0 || s.InventoryLocId == model.InventoryLocId)
                orderby s.Id
                select new { s, LocationCode = l.LocationCode, Lpn = l.Lpn, AreaName = a.AreaName });
            return rows.Select(r =>
            {
                r.s.ExLocationCode = r.LocationCode;
                r.s.Lpn = r.Lpn;
                r.s.ExAreaName = r.AreaName;
                // The type value is copied into the description field as it is; no text lookup
                // happens here.
                r.s.StockTakeTypeDesc = r.s.StockTakeType;
                return r.s;
            }).ToList();
        }
    }
}
