/*
 * Manages stocktake tasks on storage locations: creating one freezes the free inventory there,
 * deleting one releases those freezes, dispatch and revoke move it between New and Pending,
 * queries list tasks and SKU detail rows, and an outbound request books the logistics tasks that
 * carry the location's container to a stocktake station. Add, Delete, Send, RevokeSend and
 * StockTakeOutBound each open a unit of work from the shared WmsDbContext, pass it to their
 * repository writes, and commit only while a running success flag is still true. The status checks
 * order the calls: Send needs New and sets Pending, RevokeSend needs Pending and sets New, and
 * Delete rejects Pending. Free quantity is computed the same way everywhere: Qty less expected,
 * allocated, picked, transfer, pending move-in and archived quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Cms.Domain.Article;
using SysaTro.Module.Cms.Domain.ArticleType;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.InventoryHold;
using SysaTro.Module.Wms.Domain.InventoryLedger;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.SkuConfig;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SkuPackage;
using SysaTro.Module.Wms.Domain.SkuRotationConfig;
using SysaTro.Module.Wms.Domain.SkuShelfLife;
using SysaTro.Module.Wms.Domain.Warehouse;
using SysaTro.Module.Wms.Domain.Stocktake;
using SysaTro.Module.Wms.Domain.Stocktake.Models;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using SysaTro.Module.Wms.Application.StocktakeService.ViewModels;
using SysaTro.Module.Wms.Domain.DimWhArea.Models;
using SysaTro.Module.Wms.Domain.DimWarehouse;
using SysaTro.Module.Wms.Domain.SkuWeightConfig;
using SysaTro.Module.Wms.Domain.InventoryCount;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data;
using SysaTro.Module.Wms.Domain.EnumCommon.Models;
using SysaTro.Module.Wms.Domain.Location.Models;

namespace SysaTro.Module.Wms.Application.StocktakeService
{
    /// <summary>
    /// Keeps no state beyond the injected mapper, repositories and database context; each call
    /// opens its own unit of work, so no transaction spans two calls.
    /// </summary>
    public class StocktakeService : IStocktakeService
    {
        /// <summary>
        /// Injected collaborators; the repositories read and write stocktakes, inventory, hold
        /// records, locations, logistics tasks, SKU master data and facilities.
        /// </summary>
        private readonly IMapper _mapper;
        private readonly IStocktakeRepository _repository;
        private readonly IInventoryRepository _repositoryInventory;
        private readonly IInventoryHoldRepository _repositoryInventoryHold;
        private readonly ILocationRepository _repositoryLocation;
        private readonly ILogisticsTaskRepository _repositoryLogisticsTask;
        private readonly ISkuMasterDataRepository _repositorySkuMasterData;

        private readonly IFacilityRepository _facilityRepository;
        /// <summary>
        /// Source of the unit of work that each writing method opens and commits.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="repository"></param>

        public StocktakeService(IMapper mapper, IStocktakeRepository repository,
            IInventoryRepository repositoryInventory,
            IInventoryHoldRepository repositoryInventoryHold,
            ILocationRepository repositoryLocation,
            ILogisticsTaskRepository repositoryLogisticsTask,
            ISkuMasterDataRepository repositorySkuMasterData,
            IFacilityRepository facilityRepository,
            WmsDbContext dbContext)
        {
            _mapper = mapper;
            _repository = repository;

            _dbContext = dbContext;
            _repositoryInventory = repositoryInventory;
            _repositoryInventoryHold = repositoryInventoryHold;
            _repositoryLocation = repositoryLocation;
            _repositoryLogisticsTask = repositoryLogisticsTask;
            _repositorySkuMasterData = repositorySkuMasterData;
            _facilityRepository = facilityRepository;
        }

        /// <summary>
        /// 查询盘点
        /// </summary>
        /// <param name="model">查询条件实体</param>
        public async Task<IResultModel> Query(StocktakeQueryModel model)
        {
            // Rows is awaited before Total is read from model.TotalCount, so Total holds whatever
            // the model carries once the query has run.
            var result = new QueryResultModel<StocktakeEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 添加盘点
        /// </summary>
        /// <param name="model">数据实体</param>
        public async Task<IResultModel> Add(StocktakeAddModel model)
        {
            // Running success flag: each write runs only while it is still true, so after the
            // first write that returns false the remaining writes are skipped and Commit is never
            // reached.
            var flag = true;
            using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
            {
                // One document key for the whole request, made from the numeric value of the
                // stocktake prefix followed by a newly generated id, so every location row created
                // below shares the same StockTakeKey.
                var docId = ((Int32)OrderPrefix.StockTake).ToInt().ToString() + IdHelper.NextId();
                var list = new List<string>();
                // Location ids arrive as one comma-separated string and are handled in reverse
                // order; for "5,7,9" rows are created for 9, then 7, then 5.
                list = model.InventoryLocIdList.Split(',').Reverse().ToList();

                for (int i = 0; i < list.Count; i++)
                {

                    var locId = list[i].ToInt();
                    // Only rows on this location with free quantity above zero and no hold are
                    // taken. Example: Qty 10, QtyAllocated 3, QtyPicked 2 and the other quantities
                    // 0 give 5, so the row is included. Rows already held for any reason are left
                    // out.
                    var inventoryList = await _repositoryInventory.Find(t => t.LocId == int.Parse(list[i]) && (t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > 0) && t.HoldFlag == HoldFlag.None, true).ToListAsync();

                    // Warehouse and area come from the first inventory row. If a location has no
                    // free, unheld stock, the request fails before anything is saved.
                    if (inventoryList.Count == 0)
                    {
                        return ResultModel.Failed($"储位ID{locId}没有可盘点的库存");
                    }
                    // One stocktake row per location, all sharing docId; status, type, dimension
                    // and source order come from the request, and start and finish times stay at
                    // the default time until dispatch.
                    StocktakeEntity stockTakeEntity = new StocktakeEntity
                    {
                        WhseId = inventoryList.FirstOrDefault().WhseId,
                        AreaId = inventoryList.FirstOrDefault().AreaId,
                        SourceOrder = model.SourceOrder,
                        StockTakeKey = docId,
                        StockTakeType = model.StockTakeType,
                        StockTakeStatus = model.StockTakeStatus,
                        StockTakeDimension = model.StockTakeDimension,
                        InventoryLocId = locId,
                        StartTime = DateTimeHelper.DefaultTime,
                        FinishTime = DateTimeHelper.DefaultTime,

                    };

                    // The stocktake row is added before its inventory is frozen, all within the
                    // same unit of work.
                    if(flag)
                        flag = await _repository.AddAsync(stockTakeEntity, uow);

                    for (var j = 0; j < inventoryList.Count; j++)
                    {
                        // Marks the inventory row as held for stocktake. Delete and
                        // StockTakeSkuData find the frozen rows again through this flag.
                        inventoryList[j].HoldFlag = HoldFlag.StockTake;
                        if (flag)
                            flag = await _repositoryInventory.UpdateAsync(inventoryList[j], uow);

                        // Each frozen inventory row gets its own hold record keyed by lot, with
                        // OnHold set to StockTake and a key built like docId but with the hold
                        // prefix; Delete finds it again by lot and that flag.
                        InventoryHoldEntity inventoryHoldEntity = new InventoryHoldEntity
                        {
                            InventoryLot = inventoryList[j].Lot,
                            InventoryHoldkey = ((Int32)OrderPrefix.InventoryHold).ToInt().ToString() + IdHelper.NextId(),
                            Lpn = inventoryList[j].Lpn,//托盘条码
                            OnHold = HoldFlag.StockTake,//库存冻结状态
                            DateOn = DateTime.Now,//冻结时间
                            Reson = "盘点",//冻结原因
                            DateOff = DateTimeHelper.DefaultTime,//解冻时间
                            Comments = "",//备注
                            HoursToHold = 0,//SKU保留时长
                            AutoreleaseDate = DateTimeHelper.DefaultTime//自动释放时间
                        };
                        if (flag)
                            flag = await _repositoryInventoryHold.AddAsync(inventoryHoldEntity, uow);
                    }
                }
                // Commit happens only if every add and update returned true; otherwise the using
                // block disposes the unit of work uncommitted and the false flag becomes the
                // result.
                if (flag)
                {
                    uow.Commit();
                }
                return ResultModel.Result(flag);
            }
        }

        /// <summary>
        /// 删除盘点
        /// </summary>
        /// <param name="id">数据实体主键</param>
        public async Task<IResultModel> Delete(long id)
        {
            var flag = true;
            using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
            {
                // The entity is read before the soft delete, which would hide it from this read.
                var stockTakeEntity = await _repository.GetAsync(id);//所要删除的盘点信息
                // The soft delete is queued in the unit of work before the status check below, so
                // a rejected request returns before its Commit.
                if (flag)
                    flag = await _repository.SoftDeleteAsync(id, uow);
                // When no stocktake is found, no inventory is touched and the result depends only
                // on the soft delete call.
                if (stockTakeEntity != null)
                {
                    // A Pending stocktake has been dispatched and cannot be deleted; this return
                    // comes before Commit, so nothing from this call is committed.
                    if (stockTakeEntity.StockTakeStatus == StockTakeStatus.Pending)
                    {
                        return ResultModel.Failed("此盘点任务已派发，不能删除");
                    }
                    //先查询库存的锁定数据
                    var inventoryList = await _repositoryInventory.Find(t => t.LocId == stockTakeEntity.InventoryLocId && (t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > 0) && t.HoldFlag == HoldFlag.StockTake, true).ToListAsync();
                    for (var i = 0; i < inventoryList.Count; i++)
                    {
                        // Clears the hold on the inventory row, then soft-deletes the matching
                        // hold record found by lot and the StockTake flag; both writes share the
                        // unit of work and the success flag.
                        inventoryList[i].HoldFlag = HoldFlag.None;
                        if (flag)
                            flag = await _repositoryInventory.UpdateAsync(inventoryList[i], uow);
                        //删除库存冻结表的数据 
                        var inventoryHoldEntity = await _repositoryInventoryHold.Find(t => t.InventoryLot == inventoryList[i].Lot && t.OnHold == HoldFlag.StockTake, true).FirstAsync();//当前LOT对应的库存冻结数据
                        if (flag)
                            flag = await _repositoryInventoryHold.SoftDeleteAsync(inventoryHoldEntity.Id, uow);
                    }
                   
                }
                // Commit only when the stocktake soft delete and every inventory and hold write
                // succeeded.
                if (flag)
                {
                    uow.Commit();
                }
               
                return ResultModel.Result(flag);
            }
        }


        /// <summary>
        /// 编辑盘点
        /// </summary>
        /// <param name="id">数据实体主键</param>
        public async Task<IResultModel> Edit(long id)
        {
            // Loads the stocktake and maps it to the update model for editing; a missing id
            // returns NotExists without mapping.
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;

            var model = _mapper.Map<StocktakeUpdateModel>(entity);

            return ResultModel.Success(model);
        }

        /// <summary>
        /// 修改盘点
        /// </summary>
        /// <param name="model">数据实体</param>
        public async Task<IResultModel> Update(StocktakeUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // Request fields are mapped onto the loaded entity, so fields the mapping does not
            // cover keep their stored values. This update is saved on its own, without a unit of
            // work.
            _mapper.Map(model, entity);

            var result = await _repository.UpdateAsync(entity);

            return ResultModel.Result(result);
        }

        /// <summary>
        /// 派发
        /// </summary>
        /// <param name="models">数据实体</param>
        public async Task<IResultModel> Send(List<StocktakeUpdateModel> models)
        {
            // Exceptions from the loop or from Commit are caught and returned as a failed result
            // carrying the exception message.
            try
            {
                var flag = true;
                using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                {
                    // Ids that are not found are skipped and do not fail the request.
                    for (int i = 0; i < models.Count; i++)
                    {
                        var stockTakeEntity = await _repository.GetAsync(models[i].Id);
                        if (stockTakeEntity != null)
                        {
                            // Only New stocktakes can be dispatched. One that is not New ends the
                            // whole request before Commit, so earlier updates in this call are not
                            // committed either.
                            if (stockTakeEntity.StockTakeStatus !=  StockTakeStatus.New)
                            {
                                return ResultModel.Failed($"盘点单号{stockTakeEntity.StockTakeKey}的状态不是新建状态，无法派发");
                            }
                            // Dispatch stamps the start time and sets Pending, the status that
                            // RevokeSend requires and Delete rejects.
                            stockTakeEntity.StartTime = DateTime.Now;
                            stockTakeEntity.StockTakeStatus = StockTakeStatus.Pending;
                            if (flag)
                                flag = await _repository.UpdateAsync(stockTakeEntity, uow);
                        }
                    }
                    
                    if (flag)
                    {
                        uow.Commit();
                    }
                    else
                    {
                        // A false flag from any update gives a fixed failure message instead of
                        // passing the flag through.
                        return ResultModel.Failed("派发失败");
                    }
                }
            }
            catch (Exception ex)
            {
                return ResultModel.Failed($"派发失败{ex.Message}");
            }
            // Reached only after Commit has run.
            return ResultModel.Success();
        }

        /// <summary>
        /// 撤销派发
        /// </summary>
        /// <param name="models">数据实体</param>
        public async Task<IResultModel> RevokeSend(List<StocktakeUpdateModel> models)
        {
            try
            {
                var flag = true;
                using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                {
                    for (int i = 0; i < models.Count; i++)
                    {
                        var stockTakeEntity = await _repository.GetAsync(models[i].Id);
                        if (stockTakeEntity != null)
                        {
                            // Only Pending stocktakes can be revoked; as in Send, the first
                            // rejection ends the request before Commit.
                            if (stockTakeEntity.StockTakeStatus != StockTakeStatus.Pending)
                            {
                                return ResultModel.Failed($"盘点单号{stockTakeEntity.StockTakeKey}的状态不是派发状态，无法撤销");
                            }
                            //判断是否已推送容器
                            var location = await _repositoryLocation.GetAsync(stockTakeEntity.InventoryLocId);//盘点对应储位
                            // The location is needed for its LPN, which links the stocktake to
                            // logistics tasks for its container.
                            if (location == null) 
                            {
                                return ResultModel.Failed($"盘点单号{stockTakeEntity.StockTakeKey}对应的储位{stockTakeEntity.ExLocationCode}不存在");
                            }
                            // Any task for the container in Created, Processing or Completed
                            // status blocks the revoke, whatever its source order.
                            var task = await _repositoryLogisticsTask.Find(t => t.Lpn == location.Lpn && (t.LogisticsStatus == LogisticsStatus.Created || t.LogisticsStatus == LogisticsStatus.Processing || t.LogisticsStatus == LogisticsStatus.Completed), true).ToListAsync();
                            if (task.Count > 0) 
                            {
                                return ResultModel.Failed($"盘点单号{stockTakeEntity.StockTakeKey}对应的容器已创建出库任务，无法撤销");
                            }
                            // A Closed or ConfirmProcessing task for this container under this
                            // stocktake's key shows the crane move already ran for it, which also
                            // blocks the revoke.
                            var taskCheck = await _repositoryLogisticsTask.Find(t => t.Lpn == location.Lpn && t.SourceOrder == stockTakeEntity.StockTakeKey && (t.LogisticsStatus == LogisticsStatus.Closed || t.LogisticsStatus == LogisticsStatus.ConfirmProcessing), true).ToListAsync();
                            if (taskCheck.Count > 0)
                            {
                                return ResultModel.Failed($"盘点单号{stockTakeEntity.StockTakeKey}对应的容器堆垛机任务已完成，无法撤销");
                            }
                            // A location without an occupying container LPN is rejected.
                            if (string.IsNullOrEmpty(location.Lpn))
                            {
                                return ResultModel.Failed($"盘点单号{stockTakeEntity.StockTakeKey}对应的储位{stockTakeEntity.ExLocationCode}无占用条码");
                            }
                            // Revoking reverses Send: the start time goes back to the default time
                            // and the status back to New.
                            stockTakeEntity.StartTime = DateTimeHelper.DefaultTime;
                            stockTakeEntity.StockTakeStatus = StockTakeStatus.New;
                            if (flag)
                                flag = await _repository.UpdateAsync(stockTakeEntity, uow);
                        }
                    }
                    if (flag)
                    {
                        uow.Commit();
                    }
                    else
                    {
                        return ResultModel.Failed("撤销失败");
                    }
                }
            }
            catch (Exception ex)
            {
                return ResultModel.Failed($"撤销失败{ex.Message}");
            }
            // Reached only after Commit has run.
            return ResultModel.Success();
        }

        /// <summary>
        /// 盘点任务获取
        /// </summary>
        /// <param name="model">数据实体</param>
        public async Task<IResultModel> StockTakeTaskData(StocktakeQueryModel model)
        {
            // The repository rows are mapped to StockTakeTaskListDto; Total is read from
            // model.TotalCount after this query has run.
            var list = await _repository.StockTakeTaskList(model);

            var result = new QueryResultModel<StockTakeTaskListDto>
            {
                Rows = _mapper.Map<IEnumerable<StockTakeTaskListDto>>(list),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// SKU明细获取
        /// </summary>
        /// <param name="model">数据实体</param>
        public async Task<IResultModel> StockTakeSkuData(StocktakeQueryModel model)
        {
            List<StocktakeEntity> skuDetailsDtoList = new List<StocktakeEntity>();
            // The stocktake is matched on both key and location, because one key from Add covers
            // every location of that request.
            var stockTakeEntity = await _repository.Find(t => t.StockTakeKey == model.StockTakeKey && t.InventoryLocId == model.InventoryLocId, true).FirstAsync();
            if (stockTakeEntity != null)
            {
                // Detail rows come from inventory still held for stocktake with free quantity
                // above zero; inventory released by Delete no longer appears.
                var inventoryList = await _repositoryInventory.Find(t => t.LocId == stockTakeEntity.InventoryLocId && (t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > 0) && t.HoldFlag == HoldFlag.StockTake, true).ToListAsync();

                // The dimension is taken from the request model, not from the stored stocktake.
                if (model.StockTakeDimension == StockTakeDimension.Sku)//按照SKU指定时
                {
                    // In the SKU dimension one row is built per SKU: Qty sums the free quantity of
                    // that SKU's inventory rows and RefId joins their ids. Example: rows with ids
                    // 11 and 12 of one SKU and free quantities 4 and 6 give Qty 10 and RefId
                    // "11,12".
                    var userDataList = inventoryList.GroupBy(t => t.Sku).ToList();
                    foreach (var item in userDataList)
                    {
                        StocktakeEntity stockTakeSkuDetailsDto = new StocktakeEntity();
                        stockTakeSkuDetailsDto.StockTakeKey = stockTakeEntity.StockTakeKey;
                        // Every output row takes its Lpn and location from the first inventory
                        // row.
                        stockTakeSkuDetailsDto.Lpn = inventoryList[0].Lpn;
                        stockTakeSkuDetailsDto.InventoryLocId = inventoryList[0].LocId;
                        stockTakeSkuDetailsDto.Sku = item.Key;
                        // SkuName is looked up in the SKU master data once per output row.
                        var skuMasterDataEntity = await _repositorySkuMasterData.Find(t => t.Sku == item.Key, true).FirstAsync();
                        stockTakeSkuDetailsDto.SkuName = skuMasterDataEntity.SkuName;
                        
                        stockTakeSkuDetailsDto.Qty = inventoryList.Where(t => t.Sku == item.Key).Sum(t => t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty);
                        var inventoryListhoed = inventoryList.Where(t => t.Sku == item.Key).ToList();
                        stockTakeSkuDetailsDto.RefId = string.Join(",", inventoryListhoed.Select(t => t.Id).ToArray());
                        skuDetailsDtoList.Add(stockTakeSkuDetailsDto);
                    }
                }
                else
                {
                    // In any other dimension each inventory row becomes one output row carrying
                    // its own free quantity, with its id as RefId.
                    for (var i = 0; i < inventoryList.Count; i++)
                    {
                        StocktakeEntity stockTakeSkuDetailsDto = new StocktakeEntity();
                        stockTakeSkuDetailsDto.StockTakeKey = stockTakeEntity.StockTakeKey;
                        stockTakeSkuDetailsDto.Lpn = inventoryList[0].Lpn;
                        stockTakeSkuDetailsDto.InventoryLocId = inventoryList[0].LocId;

                        stockTakeSkuDetailsDto.Sku = inventoryList[i].Sku;
                        var skuMasterDataEntity = await _repositorySkuMasterData.Find(t => t.Sku == inventoryList[i].Sku, true).FirstAsync();
                        stockTakeSkuDetailsDto.SkuName = skuMasterDataEntity.SkuName;
                        stockTakeSkuDetailsDto.Qty = inventoryList[i].Qty - inventoryList[i].QtyExpected - inventoryList[i].QtyAllocated - inventoryList[i].QtyPicked - inventoryList[i].QtyTransfer - inventoryList[i].PendingMoveIn - inventoryList[i].ArchiveQty;
                        stockTakeSkuDetailsDto.RefId = inventoryList[i].Id.ToString();
                        skuDetailsDtoList.Add(stockTakeSkuDetailsDto);
                    }
                }
            }

            // The built entities are mapped to StockTakeSkuDetailsDto. Total is the number of rows
            // built, so an unknown stocktake gives an empty result with Total 0.
            var result = new QueryResultModel<StockTakeSkuDetailsDto>
            {
                Rows = _mapper.Map<IEnumerable<StockTakeSkuDetailsDto>>(skuDetailsDtoList),
                Total = skuDetailsDtoList.Count
            };
            return ResultModel.Success(result);
        }
        /// <summary>
        /// 出库
        /// </summary>
        /// <param name="model">数据实体</param>
        public async Task<IResultModel> StockTakeOutBound(StocktakeQueryModel model)
        {
            // Each check below returns a failure before any write: stocktake, station, outbound
            // ports, location, crane, inventory, existing tasks, route and port capacity.
            try
            {
                using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                {

                    //获取盘点数据
                    var stockTakeEntity = await _repository.Find(t => t.StockTakeKey == model.StockTakeKey && t.InventoryLocId == model.InventoryLocId, true).FirstAsync();
                    if (stockTakeEntity == null) 
                    {
                        return ResultModel.Failed("无此盘点任务"); 
                    }
                    //判断储位上的库存是否可以出库
                    var pickStationList = await _repositoryLocation.QueryAll(new LocationQueryModel
                    {
                        StationCode = model.StockTakeStation,
                        Enabled = Domain.EnumCommon.Enabled.Enabled
                    });
                    // The station is the enabled location with the requested station code that
                    // lies in a Producing area and is a storage or picking station.
                    var pickStation = pickStationList.Where(t => t.ExAreaType == AreaType.Producing && (t.LocationType == LocationType.StorageStation || t.LocationType == LocationType.PickingStation)).FirstOrDefault();
                    if (pickStation == null)
                    {
                        return ResultModel.Failed($"盘点站点{model.StockTakeStation}不存在");
                    }
                    // Loads every location sharing the station's Group and Layer; those of storage
                    // or picking station type outside a Producing area are the candidate outbound
                    // ports.
                    var pickStationEntity = await _repositoryLocation.QueryAll(new LocationQueryModel
                    {
                        Group = pickStation.Group,
                        Layer = pickStation.Layer
                    });
                    var outLocationList = pickStationEntity.Where(t => (t.LocationType == LocationType.StorageStation || t.LocationType == LocationType.PickingStation) && t.ExAreaType != AreaType.Producing).ToList();
                    if (outLocationList.Count == 0)
                    {
                        return ResultModel.Failed($"盘点站点{model.StockTakeStation}没有对应的立库出库口");
                    }
                    var inventoryLocation = await _repositoryLocation.GetAsync(model.InventoryLocId);//盘点对应储位
                    if (inventoryLocation == null)
                    {
                        return ResultModel.Failed($"库存对应的储位ID{model.InventoryLocId}不存在");
                    }
                    // The crane is an enabled FIFO tunnel facility in the same area and lane as
                    // the inventory location; status Normal or ReadcordNotNormal counts as usable,
                    // and the first usable one drives the crane task.
                    var facilityEntity = await _facilityRepository.Find(t => t.AreaId == inventoryLocation.AreaId && t.Lane == inventoryLocation.Lane && t.FacilityType == FacilityType.FifoTunnel && t.Enabled == Enabled.Enabled, true).ToListAsync();
                    var facility = facilityEntity.Where(t => t.FacilityStatus == FacilityStatus.Normal || t.FacilityStatus == FacilityStatus.ReadcordNotNormal).ToList();
                    if (facility.Count == 0)
                    {
                        return ResultModel.Failed($"库存对应的{inventoryLocation.Lane}巷道堆垛机不可用");
                    }
                    // Unlike Add, this lookup does not filter on hold flag; any row with free
                    // quantity counts, and the first row supplies the container LPN and type.
                    var inventoryList = await _repositoryInventory.Find(t => t.LocId == model.InventoryLocId && (t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > 0), true).ToListAsync();
                    
                    if (inventoryList.Count == 0)
                    {
                        return ResultModel.Failed($"盘点储位ID{model.InventoryLocId}没有对应的库存");
                    }

                    //查对应托盘堆垛机任务是否创建，如果创建则不允许创建拣选任务
                    var logisticsTaskEntity = await _repositoryLogisticsTask.Find(t => t.Lpn == inventoryList[0].Lpn && t.LogisticsType == LogisticsType.StackerTask && 
                    (t.LogisticsStatus == LogisticsStatus.Created || t.LogisticsStatus == LogisticsStatus.Processing || t.LogisticsStatus == LogisticsStatus.Completed), true).ToListAsync();
                    // An open stacker task already existing for the container blocks creating
                    // another.
                    if (logisticsTaskEntity.Count > 0)
                    {
                        return ResultModel.Failed($"容器{ inventoryList[0].Lpn}已创建堆垛机任务");
                    }
                    // A Closed or ConfirmProcessing task for the container under this stocktake
                    // key shows the container already came out for this stocktake.
                    var logisticsTaskEntityCheck = await _repositoryLogisticsTask.Find(t => t.Lpn == inventoryList[0].Lpn && t.SourceOrder == model.StockTakeKey && (t.LogisticsStatus == LogisticsStatus.Closed || t.LogisticsStatus == LogisticsStatus.ConfirmProcessing), true).ToListAsync();
                    if (logisticsTaskEntityCheck.Count > 0)
                    {
                        return ResultModel.Failed($"容器{inventoryList[0].Lpn}堆垛机任务已完成");
                    }

                    // The port must be on the inventory location's lane and on the station's
                    // layer, and in the same area as the location; otherwise there is no route.
                    var outLocation = outLocationList.Where(t => t.Lane == inventoryLocation.Lane && t.Layer == pickStation.Layer).FirstOrDefault();
                    if (outLocation == null || outLocation.AreaId != inventoryLocation.AreaId) 
                    {
                        return ResultModel.Failed("容器与盘点口路线不通，请检查盘点站点");
                    }

                    // Shared Group value that ties the crane task and the optional conveyor task
                    // together.
                    string retstr = IdHelper.NextId().ToString();


                    // Port capacity check: if a facility is registered at the port location, open
                    // stacker crane tasks targeting it are counted against its MultiTask limit.
                    // Example: MultiTask 3 with 3 open tasks fails, with 2 it passes. A port with
                    // no facility has no limit here.
                    var _facilityFirst = await _facilityRepository.Find(m => m.LocationId == (long)outLocation.Id 
                      && m.Enabled == Enabled.Enabled, true).FirstAsync();

                    if (_facilityFirst != null)
                    {
                        int neaCountDeFirst = 0;

                        var unfinishedTaskList = await _repositoryLogisticsTask.Find(m => (m.LogisticsStatus == LogisticsStatus.Created || m.LogisticsStatus == LogisticsStatus.Processing || m.LogisticsStatus == LogisticsStatus.Completed)
                            && m.LogisticsDevice == LogisticsDevice.StakeCrane
                            && m.Enabled == Enabled.Enabled
                            && m.LocTo == _facilityFirst.LocationId, true).ToListAsync();
                        neaCountDeFirst = unfinishedTaskList.Count;

                        if (_facilityFirst.MultiTask <= neaCountDeFirst)
                        {
                            return ResultModel.Failed(
                                $"立库出库口【{_facilityFirst.FacilityCode }】未结任务数已达设定上限：{_facilityFirst.MultiTask.ToString() }");
                        }
                    }

                    // First leg: the stacker crane moves the container from the inventory location
                    // to the port, with the location's pick order as priority and the first usable
                    // crane as device.
                    LogisticsTaskEntity logisticsTaskAddEntity = new LogisticsTaskEntity
                    {
                        WhseId = outLocation.WhseId,
                        AreaId = outLocation.AreaId,
                        #region 
                        LogisticsDevice = LogisticsDevice.StakeCrane,
                        Lpn = inventoryList[0].Lpn,
                        ContainerType = inventoryList[0].ContainerType,
                        SourceOrder = model.StockTakeKey,
                        LogisticsType = LogisticsType.StackerTask,
                        Group = retstr,
                        GroupPriority = 0,

                        Priority = inventoryLocation.PickOrder,

                        DoDevice = facility.FirstOrDefault().Id.ToInt(),

                        LocFrom = inventoryLocation.Id,
                        LocTo = outLocation.Id,

                        StartTime = DateTime.Now,
                        FinishTime = DateTimeHelper.DefaultTime,
                        LogisticsStatus = LogisticsStatus.Created,
                        Enabled = Enabled.Enabled
                        #endregion
                    };
                    bool success = true;
                    if (success)
                        success = await _repositoryLogisticsTask.AddAsync(logisticsTaskAddEntity, uow);



                    // Marks the location as taken up by a stocktake, in the same unit of work as
                    // the task.
                    inventoryLocation.TakeUpType = TakeUpType.StockTake;
                    if (success)
                        success = await _repositoryLocation.UpdateAsync(inventoryLocation, uow);


                    // The second leg depends on the facility at the station: when there is none or
                    // its loading mode is Sorting, a conveyor task carries the container from the
                    // port to the station; otherwise only the crane task is created.
                    var _facilityTwo = await _facilityRepository.Find(m => m.LocationId == ((long)(int)pickStation.Id)
                                                    && m.Enabled == Enabled.Enabled, true).FirstAsync();

                    if (_facilityTwo == null || _facilityTwo.LoadingMode == LoadingMode.Sorting)
                    {
                        #region 智能带子从“出库口”到订单分拣机 出库口-》站点（智能带子和人工分拣区）无分拣口模式

                        LogisticsTaskEntity deTwo = new LogisticsTaskEntity
                        {
                            WhseId = outLocation.WhseId,
                            AreaId = outLocation.AreaId,
                            LogisticsDevice = LogisticsDevice.Convery,
                            Lpn = inventoryList[0].Lpn,
                            SourceOrder = model.StockTakeKey,
                            ContainerType = inventoryList[0].ContainerType,
                            LogisticsType = LogisticsType.StackerTask,
                            Group = retstr,
                            GroupPriority = 0,
                            Priority = 0,
                            DoDevice = 0, // 子任务没有设备指向 
                            LocFrom = outLocation.Id,
                            LocTo = pickStation.Id,
                            LocMiddle = "",
                            LocEnd = "",
                            LogisticsStatus = LogisticsStatus.Created,
                            StartTime = DateTime.Now,
                            FinishTime = DateTimeHelper.DefaultTime,
                            Enabled = Enabled.Enabled
                        };

                        if (success)
                            success = await _repositoryLogisticsTask.AddAsync(deTwo, uow);

                        #endregion
                    }

                    // A false from any of the writes skips Commit and returns a failure.
                    if (success)
                    {
                        uow.Commit();
                    }
                    else
                    {
                        return ResultModel.Failed("申请出库失败");
                    }
                }

                // Success is returned only when every add and update succeeded and was committed.
                return ResultModel.Success();
            }
            catch (Exception ex)
            {
                // Exceptions from queries, writes or Commit become a failure carrying the
                // exception message.
                return ResultModel.Failed($"申请出库失败{ex.Message}");
            }
        }
    }
}
