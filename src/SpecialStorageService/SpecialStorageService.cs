/*
 * Manages special storage records, each pairing a storage flag with a name, warehouse and area,
 * and binds those flags onto storage locations. Record CRUD goes through _repository, and
 * ExistsChild blocks deletes and flag changes while children are bound. ImportFromSku builds
 * records from SKU master data. GetLocTree returns one level of a warehouse, area, zone and
 * location tree per call, so a client expands it level by level. QueryBindLocations reads the
 * locations carrying a flag, and BindSpecialLocations rewrites that flag inside a unit of work
 * created from _dbContext.
 */
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.SpecialStorage.Models;
using SysaTro.Module.Wms.Domain.Warehouse;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using System.Linq;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.SpecialStorageService
{
    /// <summary>
    /// Holds only injected dependencies and keeps no per-call state, so one instance can serve
    /// successive calls.
    /// </summary>
    public class SpecialStorageService : ISpecialStorageService
    {
        private readonly IMapper _mapper;
        private readonly IWarehouseRepository _warehouseRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IZoneRepository _zoneRepository;
        private readonly ILocationRepository _locationRepository;
        private readonly ISpecialStorageRepository _repository;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;
        /// <summary>
        /// Used only by BindSpecialLocations to open the unit of work that groups its clear and
        /// update steps into one commit.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        public SpecialStorageService(IMapper mapper, ISpecialStorageRepository repository, IWarehouseRepository warehouseRepository, IAreaRepository areaRepository, IZoneRepository zoneRepository, ILocationRepository locationRepository, ISkuMasterDataRepository skuMasterDataRepository, WmsDbContext dbContext)
        {
            _mapper = mapper;
            _repository = repository;
            _warehouseRepository = warehouseRepository;
            _areaRepository = areaRepository;
            _zoneRepository = zoneRepository;
            _locationRepository = locationRepository;
            _skuMasterDataRepository = skuMasterDataRepository;
            _dbContext = dbContext;
        }

        /// <summary>
        /// The object initializer evaluates Rows before Total, so Total is read from
        /// model.TotalCount after the awaited repository query and picks up any value that query
        /// writes into the model.
        /// </summary>
        public async Task<IResultModel> Query(SpecialStorageQueryModel model)
        {
            var result = new QueryResultModel<SpecialStorageEntity>()
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount,
            };
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(ViewModels.SpecialStorageAddModel model)
        {
            // Looks up the area, not a warehouse, by model.AreaId. When no area matches, the
            // method fails before anything is mapped or saved.
            var whs = _areaRepository.Find(m => m.Id == model.AreaId, true).ToList().FirstOrDefault();
            if (whs == null)
                return ResultModel.Failed("未找到仓库");
            var entity = _mapper.Map<SpecialStorageEntity>(model);
            // Overwrites whatever warehouse id came through mapping, so the stored WhseId always
            // matches the warehouse of the chosen area.
            entity.WhseId = whs.WhseId;
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(int id)
        {
            // A record with bound children cannot be removed. Otherwise it is soft deleted rather
            // than physically removed.
            if (await _repository.ExistsChild(id))
                return ResultModel.Failed("该笔明细的【存储标记】有绑定储位，请先解除与储位的【存储标记】绑定关系！");
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// Despite its name, this only reads. It returns the record mapped to the update model so a
        /// form can be filled, or NotExists when the id is unknown.
        /// </summary>
        public async Task<IResultModel> Edit(int id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null)
                return ResultModel.NotExists;
            var model = _mapper.Map<ViewModels.SpecialStorageUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(ViewModels.SpecialStorageUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null)
                return ResultModel.NotExists;
            // The bound-children check runs only when the flag itself changes. Renaming or editing
            // other fields stays allowed while locations are bound, because those locations match
            // on the flag value.
            if (model.SpecialFlag != entity.SpecialFlag)
                if (await _repository.ExistsChild(entity.Id))
                    return ResultModel.Failed("该笔明细的【存储标记】有绑定储位，请先解除与储位的【存储标记】绑定关系！");
            // Maps onto the loaded entity instead of creating a new one, so fields absent from the
            // update model keep their stored values.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);    
        }

        public async Task<IResultModel> ImportFromSku(ViewModels.SpecialStorageImportModel model)
        {
            // A null or empty id list fails at once, so the repository is never called with an
            // empty batch from here.
            if (model.Ids == null || !model.Ids.Any())
               return ResultModel.Failed("请选择要导入的特殊存储");
            var entities = new System.Collections.Generic.List<SpecialStorageEntity>();
            try
            {
                foreach (var pId in model.Ids)
                {
                    var pEntity = await _skuMasterDataRepository.GetAsync(pId);
                    if (pEntity != null)
                    {
                        // The flag falls back in this order: ProductGroup if NotNull accepts it,
                        // else SkuGroup, else Sku. For example, a SKU with no ProductGroup and
                        // SkuGroup "G1" yields the flag "G1".
                        var special = pEntity.ProductGroup.NotNull() ? pEntity.ProductGroup : (pEntity.SkuGroup.NotNull() ?  pEntity.SkuGroup : pEntity.Sku);
                        // Duplicates are skipped both against the database and against records
                        // already queued in this batch. Two SKUs sharing a group therefore give
                        // one record, named from the first SKU's SkuName. SKU ids that are not
                        // found are skipped silently.
                        var isExists = await _repository.ExistsAsync(m => m.SpecialFlag == special);
                        if (!isExists && !entities.Any(e => e.SpecialFlag == special))
                        {
                            entities.Add(new SpecialStorageEntity
                            {
                                WhseId = pEntity.WhseId,
                                AreaId = pEntity.AreaId,
                                SpecialFlag = special,
                                SpecialFlagName = pEntity.SkuName,
                                AllowConsolidation = pEntity.AllowConsolidation,
                                Enabled = Enabled.T
                            });
                        }
                    }
                }
                // All new records are added in one call after the loop. Any exception from lookups
                // or the insert becomes a failure result carrying the exception message, instead
                // of propagating.
                await _repository.AddAsync(entities);
                return ResultModel.Success();
            }
            catch (System.Exception ex)
            {
                return ResultModel.Failed($"从物料主档导入特殊存储异常：{ex.Message}");
            }
        }

        public async Task<IResultModel> SelectSpecialList()
        {
            // DistinctBy keeps the first record for each flag value, so duplicate flags collapse
            // into one option labelled with the first name. Options are sorted by the flag string,
            // and Data carries that first record's Id.
            var all = await _repository.QuerySpecial();
            var result = all.Select(m => new OptionResultModel
            {
                Label = m.SpecialFlagName,
                Value = m.SpecialFlag,
                Data = m.Id
            }).DistinctBy(p => p.Value).OrderBy(o => o.Value).ToList();
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> GetLocTree(long id, int level)
        {
            // An id of 0 is treated as 1, so a first call with no id opens warehouse 1. Level
            // selects what id means: 0 is a warehouse, 1 lists that warehouse's areas, 2 lists an
            // area's zones, and 3 lists a zone's locations. Any other level returns success with
            // no data.
            id = id == 0 ? 1 : id;
            switch (level)
            {
                case 0:
                    var warehouse = await _warehouseRepository.Find(m => m.Id == id, true).FirstAsync();
                    var root = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
                    {
                        Id = id,
                        Label = warehouse != null ? warehouse.CompanyName : "",
                        Item = new ViewModels.LocationTreeResultModel()
                    };
                    // Level 0 returns the root node itself, while levels 1 to 3 return only the
                    // child list, so callers must handle two result shapes.
                    return ResultModel.Success(root);
                case 1:
                    var areas = await _areaRepository.Find(m => m.WhseId == id, true).ToListAsync();
                    root = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
                    {
                        Id = id,
                        Label = "",
                        Item = new ViewModels.LocationTreeResultModel()
                    };
                    var all = areas.Select(m => new ViewModels.LocationTreeResultModel
                    {
                        Id = m.Id,
                        Name = m.AreaName,
                        LocationCode = string.Empty,
                        ParentEntity = "warehouse",
                        ParentId = id,
                        AreaId = m.Id,
                        ZoneId = 0,
                        Lane = 0,
                        Type = LocationType.LOC,
                        Checked = false
                    }).ToList();
                    // Every item was built with ParentId equal to id, so ResolveTree keeps all of
                    // them. Their LocationCode is empty, which leaves the stable sort in
                    // repository order.
                    root.Children = ResolveTree(all, root);
                    return ResultModel.Success(root.Children);
                case 2:
                    var zones = await _zoneRepository.Find(m => m.AreaId == id, true).ToListAsync();
                    root = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
                    {
                        Id = id,
                        Label = "",
                        Item = new ViewModels.LocationTreeResultModel()
                    };
                    all = zones.Select(m => new ViewModels.LocationTreeResultModel
                    {
                        Id = m.Id,
                        Name = m.ZoneName,
                        LocationCode = string.Empty,
                        ParentEntity = "area",
                        ParentId = id,
                        AreaId = id.ToInt(),
                        ZoneId = m.Id,
                        Lane = m.Lane,
                        Type = LocationType.LOC,
                        Checked = false
                    }).ToList();
                    root.Children = ResolveTree(all, root);
                    return ResultModel.Success(root.Children);
                case 3:
                    var locations = await _locationRepository.Find(m => m.ZoneId == id, true).ToListAsync();
                    root = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
                    {
                        Id = id,
                        Label = "",
                        Item = new ViewModels.LocationTreeResultModel()
                    };
                    all = locations.Select(m => new ViewModels.LocationTreeResultModel
                    {
                        Id = m.Id,
                        Name = m.LocationCode,
                        LocationCode = m.LocationCode,
                        ParentEntity = "loc",
                        ParentId = id,
                        AreaId = m.AreaId,
                        ZoneId = m.ZoneId,
                        Lane = m.Lane,
                        Type = LocationType.LOC,
                        Checked = false
                    }).ToList();
                    root.Children = ResolveTree(all, root);
                    return ResultModel.Success(root.Children);
                default:
                    return ResultModel.Success();
            }
        }

        /// <summary>
        /// Builds a single level: it keeps items whose ParentId equals parent.Id and sorts them by
        /// LocationCode. Each node holds only Id, Label from Name, and Value from Id, so ZoneId,
        /// Lane and the other fields set on the input items do not reach the result.
        /// </summary>
        private System.Collections.Generic.List<TreeResultModel<long, ViewModels.LocationTreeResultModel>> ResolveTree(System.Collections.Generic.IList<ViewModels.LocationTreeResultModel> all, TreeResultModel<long, ViewModels.LocationTreeResultModel> parent)
        {
            return all.Where(m => m.ParentId == parent.Id).OrderBy(m => m.LocationCode).Select(m =>
            {
                var node = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
                {
                    Id = m.Id,
                    Label = m.Name,
                    Value = m.Id
                };
                return node;
            }).ToList();
        }

        /// <summary>
        /// Loads each id with its own lookup and skips ids that are not found. Duplicate ids yield
        /// duplicate nodes. When nothing is found, it returns success with no tree.
        /// </summary>
        public async Task<IResultModel> GetLocations(System.Collections.Generic.List<int> ids)
        {
            var loclist = new System.Collections.Generic.List<LocationEntity>();
            for (var i = 0; i< ids.Count; i++)
            {
                var entity = await _locationRepository.GetAsync(ids[i]);
                if (entity != null)
                {
                    loclist.Add(entity);
                }
            }
            if (loclist.Any())
            {
                // The root uses Id 0 and every child gets ParentId 0, which makes ResolveTree
                // attach all loaded locations directly under it.
                var root = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
                {
                    Id = 0,
                    Label = "储位编码",
                    Item = new ViewModels.LocationTreeResultModel()
                };
                var all = loclist.Select(m => new ViewModels.LocationTreeResultModel
                {
                    Id = m.Id,
                    Name = m.LocationCode,
                    LocationCode = m.LocationCode,
                    ParentEntity = "loc",
                    ParentId = 0,
                    AreaId = m.AreaId,
                    ZoneId = m.ZoneId,
                    Lane = m.Lane,
                    Type = LocationType.LOC,
                    Checked = false
                }).ToList();
                root.Children = ResolveTree(all, root);
                return ResultModel.Success(root);
            }
            return ResultModel.Success();
        }

        public async Task<IResultModel> QueryBindLocations(int whseid, int areaid, string special)
        {
            // Matches the warehouse, area, LOC type and exact flag, and sorts by code here.
            // ResolveTree sorts by code again, so the order is the same.
            var locations = await _locationRepository.Find(m => m.WhseId == whseid && m.AreaId == areaid && m.LocationType == LocationType.LOC && m.SpecialFlag == special, true).OrderBy(o => o.LocationCode).ToListAsync();
            var root = new TreeResultModel<long, ViewModels.LocationTreeResultModel>
            {
                Id = 0,
                Label = "储位编码",
                Item = new ViewModels.LocationTreeResultModel()
            };
            var all = locations.Select(m => new ViewModels.LocationTreeResultModel
            {
                Id = m.Id,
                Name = m.LocationCode,
                LocationCode = m.LocationCode,
                ParentEntity = "loc",
                ParentId = 0,
                AreaId = m.AreaId,
                ZoneId = m.ZoneId,
                Lane = m.Lane,
                Type = LocationType.LOC,
                Checked = false
            }).ToList();
            root.Children = ResolveTree(all, root);
            return ResultModel.Success(root);
        }

        public async Task<IResultModel> BindSpecialLocations(ViewModels.LocationTreeBindtModel model)
        {
            // A flag that IsNull rejects stops the call before a unit of work is opened, so
            // nothing can be cleared by mistake.
            if (model.Special.IsNull()) return ResultModel.Failed("存储标记为空");
            // The unit of work is disposed in finally on every path. Commit is reached only after
            // all updates, so an early failure or an exception skips it.
            var uow = _dbContext.NewUnitOfWork();
            try
            {
                // The existence check looks for locations with this flag across all warehouses and
                // areas, while the clear call is given the warehouse, area and flag.
                var locs = await _locationRepository.Find(m => m.SpecialFlag == model.Special, true).ToListAsync();
                if (locs.Any())
                {
                    var clear = await _locationRepository.ClearSpecialFlag(model.WhseId, model.AreaId, model.Special, uow);
                    if (!clear)
                    {
                        // Returning here exits before Commit, so none of this call's updates are
                        // committed.
                        return ResultModel.Failed($"存储标记：{model.Special}，清除异常");
                    }
                }
                foreach (var id in model.Ids)
                {
                    // Id 0 is skipped because the trees built by GetLocations and
                    // QueryBindLocations use 0 as the root id, and a selected root would otherwise
                    // be looked up as a location.
                    if (id == 0) continue;
                    // Uses the synchronous Get. Ids that match no location are skipped without
                    // failing the call.
                    var loc = _locationRepository.Get(id);
                    if (loc != null)
                    {
                        loc.SpecialFlag = model.Special;
                        await _locationRepository.UpdateAsync(loc, uow);
                    }
                }
                uow.Commit();
                return ResultModel.Success();
            }
            finally
            {
                uow?.Dispose();
            }
        }
    }
}
