/*
 * Serves warehouse storage locations: list, add, edit, soft-delete, lookup by station or location
 * code, Excel export, empty-location lookup, raw status updates, and a visual map of one area
 * layer. Add and Update copy warehouse, area and type fields from the location's zone and that
 * zone's area onto the location before saving. UpdateLocationStatus writes straight through Dapper
 * on a connection the caller supplies. LocationVisualQuery groups locations by lane, row and
 * column and counts them by status. Each location's status comes from GetLocationStatusWithError,
 * which also calls LocationCheck and GetFullLocStatus.
 */
using AutoMapper;
using Dapper;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Palletize;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Data.Abstractions.Repository;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Lib.Utils.Extension;
using SysaTro.Lib.Utils.Helper;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Application.ZoneService;

namespace SysaTro.Module.Wms.Application.LocationService
{
    /// <summary>
    /// 储位服务
    /// </summary>
    public partial class LocationService : ILocationService
    {
        private readonly IMapper _mapper;
        private readonly ILocationRepository _repository;
        private readonly IZoneRepository _zoneRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;
        private readonly IInventoryRepository _inventoryRepository;
        private readonly ILogisticsTaskRepository _logisticsTaskRepository;
        private readonly ISpecialStorageRepository _specialStorageRepository;
        private readonly IPalletizeRepository _repositoryPalletize;
        private readonly IExcelHandler _excelHandler;

        public LocationService(IMapper mapper, ILocationRepository repository, IZoneRepository zoneRepository, IAreaRepository areaRepository, IInventoryRepository inventoryRepository, ILogisticsTaskRepository logisticsTaskRepository, IExcelHandler excelHandler, ISkuMasterDataRepository skuMasterDataRepository, ISpecialStorageRepository specialStorageRepository, IPalletizeRepository repositoryPalletize)
        {
            _mapper = mapper;
            _repository = repository;
            _logisticsTaskRepository = logisticsTaskRepository;
            _inventoryRepository = inventoryRepository;
            _excelHandler = excelHandler;
            _zoneRepository = zoneRepository;
            _areaRepository = areaRepository;
            _skuMasterDataRepository = skuMasterDataRepository;
            _specialStorageRepository = specialStorageRepository;
            _repositoryPalletize = repositoryPalletize;
        }

        /// <summary>
        /// 库位列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Query(LocationQueryModel model)
        {
            // Object initializers run in order, so TotalCount is read only after the awaited Query
            // has finished, and it picks up whatever that call left on the model.
            var result = new QueryResultModel<LocationEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(LocationAddModel model)
        {
            // The mapper copies the form fields first; the lines below then overwrite WhseId,
            // AreaId, AreaType and ZoneType from the zone and its parent area, so values sent for
            // those fields are replaced.
            var entity = _mapper.Map<LocationEntity>(model);
            var zone = await _zoneRepository.GetAsync(model.ZoneId.ToInt());
            // The area is found through the zone's AreaId, so a location's area always follows its
            // zone rather than any area sent by the client.
            var area = await _areaRepository.GetAsync(zone.AreaId.ToInt());
            entity.WhseId = area.WhseId;
            entity.AreaId = area.Id;
            entity.AreaType = area.AreaType;
            entity.ZoneType = zone.ZoneType;
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(int id)
        {
            // The row is soft-deleted rather than removed, and the repository outcome is turned
            // into a result by ResultModel.Result.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(int id)
        {
            // Loads the stored location and maps it to the update model, so the edit form starts
            // from saved values; a missing id gives NotExists instead of an empty model.
            var entity = await _repository.GetAsync(id);
            if (entity == null)
            {
                return ResultModel.NotExists;
            }

            var model = _mapper.Map<LocationUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(LocationUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null)
            {
                return ResultModel.NotExists;
            }
            // Mapping onto the loaded entity keeps any stored columns the update model does not
            // carry, instead of building a fresh entity.
            _mapper.Map(model, entity);

            // The zone is read from entity.ZoneId after mapping, so a zone changed in this update
            // is the one used for the derived fields.
            var zone = await _zoneRepository.GetAsync(entity.ZoneId);
            var area = await _areaRepository.GetAsync(zone.AreaId.ToInt());
            // Unlike Add, WhseId and AreaId here come from the zone, while AreaType still comes
            // from the area record.
            entity.WhseId = zone.WhseId;
            entity.AreaId = zone.AreaId;
            entity.AreaType = area.AreaType;
            entity.ZoneType = zone.ZoneType;
            
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 根据站台号获取站台数据
        /// </summary>
        /// <param name="sationCode"></param>
        /// <param name="sationType"></param>
        /// <returns></returns>
        public async Task<IResultModel> Get(string sationCode, StationType sationType = StationType.Station)
        {
            LocationEntity locationEntity = null;
            // Station lookups match StationCode only within AGV areas; Location lookups match
            // LocationCode only outside AGV areas. Any other StationType leaves the entity null.
            switch (sationType)
            {
                case StationType.Station:
                    //根据站台号获取
                    locationEntity = await _repository.Find(m => m.StationCode == sationCode && (AreaType)m.AreaType == AreaType.AGV).FirstAsync();
                    break;
                case StationType.Location:
                    //根据库位号获取
                    locationEntity = await _repository.Find(m => m.LocationCode == sationCode && (AreaType)m.AreaType != AreaType.AGV).FirstAsync();
                    break;
            }
            if(locationEntity != null)
            {
                return ResultModel.Success<LocationEntity>(locationEntity);
            }
            // A lookup with no match still returns success, just without data, so callers must
            // check the data rather than the success flag.
            return ResultModel.Success();
        }

        /// <summary>
        /// 库位导出
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel<ExcelExportResultModel>> ExportLocation(LocationQueryModel model)
        {
            ResultModel<ExcelExportResultModel> returnModel = new ResultModel<ExcelExportResultModel>();
            // The query runs before the limit check, so IsOutOfExportCountLimit is read from the
            // model as it stands after Query.
            var result = await _repository.Query(model);
            if (model.IsOutOfExportCountLimit)
            {
                return returnModel.Failed($"导出数据不能超过{model.ExportCountLimit}条");
            }
            return returnModel.Success(_excelHandler.Export(model.Export, result), "success");
        }

        /// <summary>
        /// Follows the same pattern as Query, reading TotalCount after QueryStation has finished.
        /// </summary>
        public async Task<IResultModel> QueryStation(LocationQueryModel model)
        {
            var result = new QueryResultModel<LocationEntity>
            {
                Rows = await _repository.QueryStation(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        public async Task<LocationEntity> QueryEmpty(LocationQueryModel model)
        {
            // Returns the repository's chosen empty location directly, with no status checks or
            // locking in this method.
            var result = _repository.QueryEmptyLocation(model);
            return result;
        }

        public async Task<IResultModel<LocationEntity>> GetEmptyLocation(LocationQueryModel model)
        {
            // There is no failure path here: whatever QueryEmpty returns, including no location,
            // is wrapped in a success result.
            return ResultModel.Success(await QueryEmpty(model));
        }

        /// <summary>
        /// 更新储位状态：Free置为未占用的空储位，Occupy置为占用，Error置为占用直到异常处理完成。
        /// 在调用方的连接上执行，随调用方的事务提交或回滚。
        /// </summary>
        public async Task UpdateLocationStatus(List<int> locationIds, LocationStatus status, IDbConnection connection)
        {
            // An empty or null id list means nothing to update, so no SQL is sent.
            if (locationIds == null || locationIds.Count == 0)
            {
                return;
            }
            TakeUpType takeUpType;
            YesOrNo? isEmpty;
            switch (status)
            {
                case LocationStatus.Free:
                    takeUpType = TakeUpType.Free;
                    isEmpty = YesOrNo.Yes;
                    break;
                case LocationStatus.Occupy:
                    takeUpType = TakeUpType.Occupied;
                    isEmpty = YesOrNo.No;
                    break;
                // Error marks the location occupied but leaves IsEmpty null. For example, an empty
                // location (IsEmpty Yes) set to Error becomes Occupied and keeps IsEmpty Yes.
                case LocationStatus.Error:
                    takeUpType = TakeUpType.Occupied;
                    isEmpty = null;
                    break;
                default:
                    // Only Free, Occupy and Error are supported; any other status throws before
                    // the database is touched.
                    throw new ArgumentOutOfRangeException(nameof(status), status, "不支持更新的储位状态");
            }
            // Dapper expands @Ids into an IN list. COALESCE keeps the current IsEmpty when a null
            // is passed. The statement runs on the caller's connection rather than one opened
            // here.
            await connection.ExecuteAsync("UPDATE Location SET TakeUpType = @TakeUpType, IsEmpty = COALESCE(@IsEmpty, IsEmpty) WHERE Id IN @Ids",
                new { TakeUpType = (int)takeUpType, IsEmpty = (int?)isEmpty, Ids = locationIds });
        }

        /// <summary>
        /// Single-id form: wraps the id in a one-item list and uses the same update.
        /// </summary>
        public Task UpdateLocationStatus(int locationId, LocationStatus status, IDbConnection connection)
        {
            return UpdateLocationStatus(new List<int> { locationId }, status, connection);
        }

        public async Task<IResultModel> LocationVisualQuery(LocationQueryModel model)
        {

            List<LocationCol> collist = new List<LocationCol>();
            // An area and a layer are both required, because the map describes one area's layer.
            // Either missing fails before any query runs.
            if (model.AreaId == null)
            {
                return ResultModel.Failed(string.Format("库区ID必填"));
            }

            if (model.Layer == null)
            {
                return ResultModel.Failed(string.Format("层别必填"));
            }

            var result = new LocationVisualDto();

            // The highest column number is taken over the whole area, not just the requested
            // layer. It sets the width of the column header.
            var maxcol = await _repository.Find(m => m.AreaId == model.AreaId).MaxAsync(m => m.Column);

            // A maximum of 0 means the area has no usable columns, so the map cannot be drawn.
            if (maxcol == 0) return ResultModel.Failed(string.Format("库区ID：{0}货架层异常", model.AreaId));

            // For example, a maxcol of 5 fills ColList with 1, 2, 3, 4 and 5.
            for (int i = 1; i <= maxcol; i++)
            {
                result.ColList.Add(i);
            }

            // This overwrites LocationSize on the caller's model object, so QueryAll and the
            // caller both see SMALL afterwards.
            model.LocationSize = LocationSize.SMALL;

            var loclist = await _repository.QueryAll(model);

            if (loclist != null)
            {
                //巷道从小到大输出，只输出库区类型不为AGV的库位
                var lanegroup = loclist.Where(m =>m.ExAreaType != AreaType.AGV).GroupBy(x => x.Lane).OrderBy(x=>x.Key).Select(m=>m.AsList()); ;
                // GroupBy never yields an empty group, so lane[0] always exists. The lane's site
                // is taken from its first location's zone type.
                foreach (var lane in lanegroup)
                {
                    LocationLane lanemap = new LocationLane
                    {
                        Lane = lane[0].Lane,
                        LaneSite = this.GetlaneSite(lane[0].ExZoneType)
                    };

                    var rowgroup = lane.GroupBy(m => m.Row).OrderBy(m => m.Key);

                    //排数从低到高输出
                    foreach (var row in rowgroup)
                    {
                        LocationRow rowmap = new LocationRow
                        {
                            Row = row.Key
                        };

                        var cols = row.OrderBy(m => m.Column);

                        //层数从小到大输出
                        foreach (var col in cols)
                        {

                            // Statuses are awaited one location at a time. Only the status is
                            // kept; the warning reason is dropped.
                            LocationCol colmap = new LocationCol()
                            {
                                LocationCode = col.LocationCode,
                                LocationStatus = (await GetLocationStatusWithError(col)).Item1
                            };
                            rowmap.ColMap.Add(colmap);

                            // collist holds every cell placed on the map, so the totals below
                            // match what is drawn.
                            collist.Add(colmap);
                        }

                        lanemap.RowMap.Add(rowmap);
                    }

                    result.LaneMap.Add(lanemap);
                }
            }

            //统计可视化数据
            var statusgroup = collist.GroupBy(m => m.LocationStatus).Select(p => new { name = p.Key, count = p.Count() });
            // Statuses with no case here are counted in TotalNum but in no per-status field. A
            // status that does not occur leaves its field at its default. Example: 3 Empty, 2 Full
            // and 1 Warning give EmptyNum 3, FullNum 2, WarningNum 1 and TotalNum 6.
            foreach (var status in statusgroup)
            {
                switch (status.name)
                {
                    case LocationStatus.Empty:
                        result.EmptyNum = status.count;
                        break;
                    case LocationStatus.Full:
                        result.FullNum = status.count;
                        break;
                    case LocationStatus.In:
                        result.InNum = status.count;
                        break;
                    case LocationStatus.Out:
                        result.OutNum = status.count;
                        break;
                    case LocationStatus.Move:
                        result.MoveNum = status.count;
                        break;
                    case LocationStatus.Allocate:
                        result.Allocate = status.count;
                        break;
                    case LocationStatus.Disabled:
                        result.DisableNum = status.count;
                        break;
                    case LocationStatus.Warning:
                        result.WarningNum = status.count;
                        break;
                    case LocationStatus.Station:
                        result.StationNum = status.count;
                        break;
                    case LocationStatus.Container:
                        result.ContainerNum = status.count;
                        break;
                }
            }

            result.TotalNum = collist.Count;

            return ResultModel.Success(result);
        }

        /// <summary>
        /// Maps a zone type to a lane site of 0, 1 or 2. BUFFER_RM and FQC_RM both give 2,
        /// TEMPSTORAGE_RM and QuaRecheck_RM give 1, and any unlisted type falls back to 0.
        /// </summary>
        private int GetlaneSite(ZoneType zonetype)
        {
            switch (zonetype)
            {
                case ZoneType.STORAGE_RM:
                    return 0;
                case ZoneType.TEMPSTORAGE_RM:
                    return 1;
                case ZoneType.BUFFER_RM:
                    return 2;
                case ZoneType.FQC_RM:
                    return 2;
                case ZoneType.QuaRecheck_RM:
                    return 1;
                case ZoneType.Block_RM:
                    return 0;
                case ZoneType.IQC_FG:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns a status and a warning reason, checked in this order: null entity, disabled,
        /// base status from type and take-up, the LocationCheck warning, then the full-pallet
        /// override.
        /// </summary>
        private async Task<(LocationStatus status,string warningReason)> GetLocationStatusWithError(LocationEntity entity)
        {
            if (entity == null) {
                return (LocationStatus.Empty, "Entity is null.");
            };

            // A disabled location returns at once, so it is never checked for warnings or full
            // pallets.
            if (entity.Enabled == Enabled.Disabled)
            {
                return (LocationStatus.Disabled, string.Empty);
            }

            // 判断实际数据
            LocationStatus status = LocationStatus.Empty;

            // Any non-Normal location type counts as Station. Otherwise the take-up type picks In,
            // Out, Move or Allocate. Other take-up types, such as Free or Occupied, stay Empty.
            if (entity.LocationType != LocationType.Normal)
            {
                status = LocationStatus.Station;
            }
            else if (entity.TakeUpType == TakeUpType.In)
            {
                status = LocationStatus.In;
            }
            else if (entity.TakeUpType == TakeUpType.Out) {
                status = LocationStatus.Out;
            }
            else if (entity.TakeUpType == TakeUpType.Move)
            {
                status = LocationStatus.Move;
            }
            else if (entity.TakeUpType == TakeUpType.Allocate)
            {
                status = LocationStatus.Allocate;
            }

            // 判断异常数据情况
            string warningReason;
            // When LocationCheck reports a problem, Warning and its reason replace whatever base
            // status was found above.
            if (LocationCheck(entity,out warningReason))
            {
                return (LocationStatus.Warning, warningReason);
            }

            // 判断是否满托
            if (entity.Lpn.NotNull()) {
                // Any location holding an Lpn gets its status replaced entirely by
                // GetFullLocStatus. For example, a Normal location with TakeUpType In and an Lpn
                // that passes LocationCheck ends with GetFullLocStatus's result, not In.
                status = await this.GetFullLocStatus(entity);
            }

            return (status,string.Empty);
        }
    }   
}
