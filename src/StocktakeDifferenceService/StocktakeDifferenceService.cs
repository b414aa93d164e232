/*
 * Provides stocktake difference records and the two workflows that use them, on top of
 * repositories for stocktakes, inventory, holds, SKUs, locations, facilities and logistics tasks.
 * Plain query, add, edit, update and delete calls pass straight through to the difference
 * repository through AutoMapper. StockTakeDifferentAdd closes a count and writes a difference row
 * wherever the counted quantity does not match the available quantity. When anything was counted,
 * it also creates logistics tasks that carry the container back into storage. StockTakeBathAdjust
 * later applies the enabled difference rows to inventory, location and hold records. Before doing
 * so, it requires the STOCK_IN task that the submit step created to be finished or delivered. Both
 * workflows gather their writes in one unit of work from the database context and commit only if
 * every write reported success.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.StocktakeDifferenceService.ViewModels;
using SysaTro.Module.Wms.Application.StocktakeService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Interfaces;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask.Interfaces;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.Stocktake;
using SysaTro.Module.Wms.Domain.StocktakeDifference;
using SysaTro.Module.Wms.Domain.StocktakeDifference.Models;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using AutoMapper;
using SysaTro.Lib.Utils.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Palletize.Interfaces;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Interfaces;
using SysaTro.Module.Wms.Domain.Stocktake.Interfaces;
using SysaTro.Module.Wms.Domain.StocktakeDifference.Interfaces;
using SysaTro.Lib.Utils.Core;
using SysaTro.Module.Wms.Domain.InventoryHold.Interfaces;
using SysaTro.Module.Wms.Domain.InventoryHold;
using SysaTro.Module.Wms.Domain.SkuMasterData.Interfaces;

namespace SysaTro.Module.Wms.Application.StocktakeDifferenceService
{
    /// <summary>
    /// 盘点差异应用服务
    /// </summary>
    public class StocktakeDifferenceService : IStocktakeDifferenceService
    {
        /// <summary>
        /// Maps between the add and update view models, difference entities and inventory entities
        /// in both directions. It also turns a difference row into a new inventory row during
        /// adjustment.
        /// </summary>
        private readonly IMapper _mapper;
        private readonly IStocktakeDifferenceRepository _repository;
        private readonly IStocktakeRepository _repositoryStocktake;
        private readonly IInventoryRepository _repositoryInventory;
        private readonly IInventoryHoldRepository _repositoryInventoryHold;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;
        private readonly ILocationRepository _locationRepository;
        private readonly IFacilityRepository _facilityRepository;
        private readonly ILogisticsTaskRepository _repositoryLogisticsTask;
        /// <summary>
        /// Used here only to open the unit of work that the two workflows pass to every repository
        /// write.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        public StocktakeDifferenceService(IMapper mapper,
            IStocktakeDifferenceRepository repository,
            IStocktakeRepository repositoryStocktake,
            IInventoryRepository repositoryInventory,
            IInventoryHoldRepository repositoryInventoryHold,
            ISkuMasterDataRepository skuMasterDataRepository,
            ILocationRepository locationRepository,
            IFacilityRepository facilityRepository,
            ILogisticsTaskRepository repositoryLogisticsTask,
            WmsDbContext dbContext)
        {
            _mapper = mapper;
            _repository = repository;
            _repositoryStocktake = repositoryStocktake;
            _repositoryInventory = repositoryInventory;
            _repositoryInventoryHold = repositoryInventoryHold;
            _skuMasterDataRepository = skuMasterDataRepository;
            _locationRepository = locationRepository;
            _facilityRepository = facilityRepository;
            _repositoryLogisticsTask = repositoryLogisticsTask;
            _dbContext = dbContext;
        }

        /// <summary>
        /// Total is read from the model after the repository query has awaited, so it carries
        /// whatever count the query left on the model.
        /// </summary>
        public async Task<IResultModel> Query(StocktakeDifferenceQueryModel model)
        {
            var result = new QueryResultModel<StocktakeDifferenceEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };

            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(StocktakeDifferenceAddModel model)
        {

            // All field values come from the mapper configuration; nothing is validated or
            // defaulted here before the insert.
            var entity = _mapper.Map<StocktakeDifferenceEntity>(model);

            var result = await _repository.AddAsync(entity);

            return ResultModel.Result(result);
        }
        
        public async Task<IResultModel> Delete(long id)
        {
            // The repository's boolean outcome is wrapped as-is, so a missing id surfaces only as
            // a failed result rather than NotExists.
            var result = await _repository.DeleteAsync(id);

            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            // Returns the record shaped as an update model so a client can edit it and send it
            // back to Update.
            var entity = await _repository.GetAsync(id);

            if (entity == null)
                return ResultModel.NotExists;

            var model = _mapper.Map<StocktakeDifferenceUpdateModel>(entity);

            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(StocktakeDifferenceUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);

            if (entity == null)
                return ResultModel.NotExists;

            // Copies the incoming values onto the loaded entity, so only fields covered by the
            // mapping change.
            _mapper.Map(model, entity);

            var result = await _repository.UpdateAsync(entity);

            return ResultModel.Result(result);
        }
        /// <summary>
        /// Only queryModel.LocationType is used; every other filter on the incoming model is
        /// ignored.
        /// </summary>
        public async Task<IResultModel> InOrOutPortsGet(LocationQueryModel queryModel)
        {
           
            // Loads every enabled location and filters in memory rather than in the query.
            var pickStationList = await _locationRepository.QueryAll(new LocationQueryModel
            {
                Enabled = Enabled.YES
            });

            // Keeps auto-store-area locations whose type is the requested one or a downstairs
            // in/out point. So downstairs points are always included, whatever type is requested.
            var startStation = pickStationList.Where(t =>t.ExAreaType == AreaType.AUTO_STORE
               && (t.LocationType == queryModel.LocationType || t.LocationType == LocationType.DOWNSTAIR_IN_OUT_POINT)).ToList();

            var result = new QueryResultModel<LocationEntity>
            {
                Rows = startStation,
                Total = startStation.Count,
            };

            return ResultModel.Success(result);
        }

        /// <summary>
        /// Applies every enabled difference row at the locations of the requested rows. Inventory
        /// at each location is held, its quantities are corrected, surplus linked rows are
        /// soft-deleted and new rows are created for unmatched stock. The location is then released
        /// and each difference row is disabled.
        /// </summary>
        public async Task<IResultModel> StockTakeBathAdjust(List<StocktakeDifferenceUpdateModel> modelList)
        {
            try
            {
                using (var uow = _dbContext.NewUnitOfWork())
                {
                    // After any repository call returns false, commit stays false and all later
                    // writes are skipped. The unit of work is then left uncommitted. Early failure
                    // returns also leave it uncommitted. When commit is false the method reports a
                    // failure.
                    var commit = true;
                    // Requested ids that do not exist or are already disabled are silently
                    // dropped. If none remain, nothing is written and the method still commits and
                    // reports success.
                    var currentDifferentList = new List<StocktakeDifferenceEntity>();
                    for (int i = 0; i < modelList.Count; i++)
                    {
                        // The view model id is converted to decimal because that is the key type
                        // GetAsync takes here.
                        var curentDifferent = await _repository.GetAsync(modelList[i].Id.ToDecimal());
                        if (curentDifferent != null)
                        {
                            if(curentDifferent.Enabled == Enabled.YES)
                            {
                                currentDifferentList.Add(curentDifferent);
                            }
                        }
                    }
                    // Work is grouped per location, so two requested rows at the same location
                    // cause that location to be processed once.
                    var locIdList = currentDifferentList.Select(t => t.LocId).ToList().Distinct().ToList();
                    for (int i = 0; i < locIdList.Count; i++)
                    {
                        // Only rows with positive available quantity are loaded. Available means
                        // Qty minus expected, allocated, picked, transfer, pending-move-in and
                        // archive quantities. For example, 100 − 0 − 10 − 5 − 0 − 0 − 5 = 80. This
                        // list is also the only place the first linked id of a difference is
                        // looked up later.
                        var InventoryList = await _repositoryInventory.Find(t => t.LocId == locIdList[i] && (t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty) > 0).ToListAsync();
                        for (int d = 0; d < InventoryList.Count; d++)
                        {
                            ///冻结
                            InventoryList[d].HoldFlag = HoldFlag.YES;
                            if (commit)
                            {
                                commit = await _repositoryInventory.UpdateAsync(InventoryList[d], uow);
                            }

                            // Each held inventory row is expected to have a hold record keyed by
                            // its lot; that record is flagged on hold and stamped with the current
                            // time.
                            var inventoryHold = await _repositoryInventoryHold.Find(t => t.InventoryLot == InventoryList[d].Lot).FirstAsync();
                            inventoryHold.OnHold = HoldFlag.YES;
                            inventoryHold.DateOff = DateTime.Now;
                            if (commit)
                            {
                                commit = await _repositoryInventoryHold.UpdateAsync(inventoryHold, uow);
                            }

                        }
                        // This re-queries every enabled difference row at the location, not just
                        // the requested ones. Rows at the same location that the caller did not
                        // list are adjusted and disabled too.
                        var currentDifferentListByLocId = await _repository.Find(t => t.LocId == locIdList[i] && t.Enabled == Enabled.YES).ToListAsync();
                        // The total counted quantity at the location decides whether the container
                        // is expected to have gone back into storage.
                        var totalQty = currentDifferentListByLocId.Sum(t => t.Qty);

                        var differentListSku = currentDifferentListByLocId.Select(t => t.Sku).ToList().Distinct().ToList();
                        var inventoryListSku = InventoryList.Select(t => t.Sku).ToList().Distinct().ToList();
                        // When SKU counts differ or anything was counted, a finished or delivered
                        // normal STOCK_IN task for this stocktake key and container must exist.
                        // The first difference row supplies that key and container. Without such a
                        // task, the whole batch stops before committing.
                        if (differentListSku.Count != inventoryListSku.Count || totalQty > 0)
                        {
                            var wmsTask = await _repositoryLogisticsTask.Find(t =>t.SourceOrder == currentDifferentListByLocId[0].StockTakeKey 
                            && t.Lpn == currentDifferentListByLocId[0].Lpn 
                            && t.LogisticsType == LogisticsType.STOCK_IN 
                            && t.LogisticsDevice == LogisticsDevice.NORMAL
                            &&(t.LogisticsStatus == LogisticsStatus.FINISHED ||t.LogisticsStatus == LogisticsStatus.DELIVERED)).ToListAsync();
                            if (wmsTask.Count == 0)
                            {
                                return ResultModel.Failed($"容器{currentDifferentListByLocId[0].Lpn}盘点入库任务未完成，请检查");
                            }
                        }
                        // The location is always marked as no longer taken up. Its container code
                        // is cleared only when the SKU counts match and the counted total is zero,
                        // meaning the location is treated as empty.
                        var inventoryLocation = await _locationRepository.GetAsync(locIdList[i].ToDecimal());
                        inventoryLocation.TakeUpType = TakeUpType.NOT;
                        if (differentListSku.Count == inventoryListSku.Count && totalQty == 0)
                        {
                            inventoryLocation.Lpn = "";
                        }
                        if (commit)
                        {
                            commit = await _locationRepository.UpdateAsync(inventoryLocation, uow);
                        }
                        for (int d = 0; d < currentDifferentListByLocId.Count; d++)
                        {
                            var diffrenet = currentDifferentListByLocId[d];
                            // A RefId of "0" marks stock found with no matching inventory row, so
                            // the difference row itself becomes a new held inventory row.
                            if (diffrenet.RefId.Equals("0"))
                            {
                                //新增库存
                                var newInventory = _mapper.Map<InventoryEntity>(diffrenet);
                                newInventory.HoldFlag = HoldFlag.YES; 
                                if (commit)
                                {
                                    commit = await _repositoryInventory.AddAsync(newInventory, uow);
                                }
                            }
                            else
                            {
                                ///差异调整
                                var stringArray = diffrenet.RefId.Split(',');
                                // RefId lists inventory ids separated by commas. The first id is
                                // adjusted to the counted quantity and every further id is
                                // soft-deleted, so their stock is folded into the first row.
                                for (int k = 0; k < stringArray.Length; k++)
                                {
                                    if (stringArray.Length == 1 || stringArray.Length > 1 && k == 0)
                                    {
                                        // The first id must be among the positive-available
                                        // inventory loaded for this location; otherwise the batch
                                        // fails without committing.
                                        var inventory = InventoryList.Where(t => t.Id == long.Parse(stringArray[k])).FirstOrDefault();
                                        if (inventory == null)
                                        {
                                            return ResultModel.Failed($"关联库存ID{stringArray[k].ToDecimal()}不存在");
                                        }
                                        ///计算变化量，库存量-可用库存-PendingMoveIn-ArchiveQty
                                        var differentQty = inventory.Qty - inventory.QtyExpected - inventory.QtyAllocated - inventory.QtyPicked - inventory.QtyTransfer - inventory.PendingMoveIn - inventory.ArchiveQty;
                                        // When available is below the count, Qty rises by the gap.
                                        // With available 80 and count 90, Qty grows by 10.
                                        // Otherwise ArchiveQty absorbs the surplus: with available
                                        // 80 and count 70, ArchiveQty grows by 10 and available
                                        // becomes 70.
                                        if (differentQty < diffrenet.Qty)
                                        {
                                            inventory.Qty = inventory.Qty + (diffrenet.Qty.ToDecimal() - differentQty);
                                        }
                                        else
                                        {
                                            inventory.ArchiveQty = inventory.ArchiveQty + (differentQty - diffrenet.Qty.ToDecimal());
                                        }

                                        if (commit)
                                        {
                                            commit = await _repositoryInventory.UpdateAsync(inventory, uow);
                                        }

                                    }
                                    else
                                    {
                                        // Ids after the first are looked up by primary key without
                                        // the location filter, then soft-deleted.
                                        var inventory = await _repositoryInventory.GetAsync(stringArray[k].ToDecimal());

                                        if (inventory == null)
                                        {
                                            return ResultModel.Failed($"关联库存ID{stringArray[k].ToDecimal()}不存在");
                                        }

                                        if (commit)
                                        {
                                            commit = await _repositoryInventory.SoftDeleteAsync(inventory.Id, uow);
                                        }
                                    }
                                }
                            }
                            ///抹账
                            diffrenet.Enabled = Enabled.NOT;
                            if (commit)
                            {
                                commit = await _repository.UpdateAsync(diffrenet, uow);
                            }
                        }
                    }

                    // This point is reached only when every location passed its checks; a false
                    // write result leaves the unit of work uncommitted and reports a plain
                    // failure.
                    if (commit)
                    {
                        uow.Commit();
                    }
                    else
                    {
                        return ResultModel.Result(false);
                    }
                }

                return ResultModel.Success();
            }
            catch (Exception ex)
            {
                // Any exception, including from lookups that find nothing, becomes a failure whose
                // message carries the exception text, and the unit of work is left uncommitted.
                return ResultModel.Failed($"一键调整失败{ex.Message}");
            }

        }

        /// <summary>
        /// 盘点提交，生成盘点差异单
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public async Task<IResultModel> StockTakeDifferentAdd(List<StocktakeDifferenceAddModel> models)
        {
            // Submits the counts for one container. It moves the stocktake to its ended state and
            // records differences against the available quantities. If anything was counted, it
            // queues a stacker task from the storage entry point to the original location. It may
            // also queue a shuttle task from the pick station to that entry point.
            try
            {
                using (var uow = _dbContext.NewUnitOfWork())
                {
                    // The stocktake key, location, start point and container all come from the
                    // first model. The list must be non-empty, and all models are assumed to
                    // belong to the same stocktake location.
                    var stockTake = await _repositoryStocktake.Find(t => t.StockTakeKey == models[0].StockTakeKey && t.InventoryLocId == models[0].LocId).FirstAsync();
                    if (stockTake == null)
                    {
                        return ResultModel.Failed("无此盘点任务");
                    }

                    // Only a new count or a new recount can be submitted; a first count moves to
                    // ISENDED and a recount to IS_REISENDED.
                    if (stockTake.StockTakeStatus != StockTakeStatus.NEW
                       && stockTake.StockTakeStatus != StockTakeStatus.ISNEW_TAKE)
                    {
                        return ResultModel.Failed("此盘点任务状态异常");
                    }
                    ///初盘/复盘完成
                    if (stockTake.StockTakeStatus == StockTakeStatus.NEW)
                    {
                        stockTake.StockTakeStatus = StockTakeStatus.ISENDED;
                    }
                    else
                    {
                        stockTake.StockTakeStatus = StockTakeStatus.IS_REISENDED;
                    }
                    stockTake.FinishTime = DateTime.Now;
                    var commit = true;
                    // The stocktake status update starts the commit chain, so its failure blocks
                    // every later write.
                    commit = await _repositoryStocktake.UpdateAsync(stockTake, uow);
                    for (int i = 0; i < models.Count; i++)
                    {
                        /// 有输入原库存ID的，表示修改
                        if (!models[i].RefId.Equals("0"))
                        {
                            // With several linked ids, their available quantities are summed
                            // before comparing. For example, ids with 30 and 20 available against
                            // a count of 50 produce no difference row. A count of 45 produces one
                            // row.
                            var differenceVal = models[i].RefId.Split(',');
                            if (differenceVal.Length > 1)
                            {
                                decimal totalQty = 0;

                                for (int k = 0; k < differenceVal.Length; k++)
                                {
                                    var inventoryhis = await _repositoryInventory.GetAsync(differenceVal[k].ToDecimal());
                                    totalQty = totalQty + (inventoryhis.Qty - inventoryhis.QtyExpected - inventoryhis.QtyAllocated - inventoryhis.QtyPicked - inventoryhis.QtyTransfer - inventoryhis.PendingMoveIn - inventoryhis.ArchiveQty);
                                }
                                ///如果权关联的库存可用库存变更不为为盘点数量，请求数据为关联的第一条纪录
                                if (totalQty != models[i].Qty)
                                {
                                    var oldInventory = await _repositoryInventory.GetAsync(differenceVal[0].ToDecimal());
                                    // The difference row is copied from the first linked inventory
                                    // row. Its quantity fields are zeroed, Qty is set to the
                                    // counted amount and the full RefId list is kept for the
                                    // adjust step to split again.
                                    var stockTakeHis = _mapper.Map<StocktakeDifferenceEntity>(oldInventory);
                                    stockTakeHis.StockTakeKey = stockTake.StockTakeKey;
                                    stockTakeHis.Qty = models[i].Qty.ToDecimal();
                                    stockTakeHis.QtyPalletizeInProcess = 0;
                                    stockTakeHis.QtyExpected = 0;
                                    stockTakeHis.QtyAllocated = 0;
                                    stockTakeHis.QtyPicked = 0;
                                    stockTakeHis.PendingMoveIn = 0;
                                    stockTakeHis.ArchiveQty = 0;
                                    stockTakeHis.RefId = models[i].RefId;
                                    stockTakeHis.Enabled = Enabled.YES;
                                    stockTakeHis.StockTakeStatus = stockTake.StockTakeStatus;
                                    if (commit)
                                    {
                                        commit = await _repository.AddAsync(stockTakeHis, uow);
                                    }
                                }

                            }
                            else
                            {
                                // With one linked id the same comparison is made against that row
                                // alone; an equal count writes nothing for this model.
                                var oldInventory = await _repositoryInventory.GetAsync(differenceVal[0].ToDecimal());
                                ///如果权关联的库存可用库存变更不为为盘点数量，请求数据为关联的第一条纪录
                                var oldTotalQty = oldInventory.Qty - oldInventory.QtyExpected - oldInventory.QtyAllocated - oldInventory.QtyPicked - oldInventory.QtyTransfer - oldInventory.PendingMoveIn - oldInventory.ArchiveQty;
                                if (oldTotalQty != models[i].Qty)
                                {
                                    var stockTakeHis = _mapper.Map<StocktakeDifferenceEntity>(oldInventory);
                                    stockTakeHis.StockTakeKey = stockTake.StockTakeKey;
                                    stockTakeHis.Qty = models[i].Qty.ToDecimal();
                                    stockTakeHis.QtyPalletizeInProcess = 0;
                                    stockTakeHis.QtyExpected = 0;
                                    stockTakeHis.QtyAllocated = 0;
                                    stockTakeHis.QtyPicked = 0;
                                    stockTakeHis.PendingMoveIn = 0;
                                    stockTakeHis.ArchiveQty = 0;
                                    stockTakeHis.RefId = models[i].RefId;
                                    stockTakeHis.Enabled = Enabled.YES;
                                    stockTakeHis.StockTakeStatus = stockTake.StockTakeStatus;
                                    if (commit)
                                    {
                                        commit = await _repository.AddAsync(stockTakeHis, uow);
                                    }
                                }
                            }

                            ///如果差异单关联任务库存数量=盘点数量，不需要生成差异单
                        }
                        else
                        {
                            ///新增盘点差异(入库)
                            ///输入无关联库存ID，库存行存在，可用库存差异
                            var sku = await _skuMasterDataRepository.Find(t => t.Sku == models[i].Sku).FirstAsync();
                            if (sku == null)
                            {
                                return ResultModel.Failed($"料号{models[i].Sku}未维护到物料主档");
                            }
                            var newlocation = await _locationRepository.GetAsync(models[i].LocId);
                            // Built from the counted location, with defaults for every lot
                            // attribute. The lot is the stocktake prefix number followed by a new
                            // id. The hold flag marks it as a stocktake adjustment, and RefId "0"
                            // tells the adjust step to create inventory from it.
                            var stockTakeDiffrent = new StocktakeDifferenceEntity()
                            {
                                StockTakeKey = stockTake.StockTakeKey,
                                WhseId = newlocation.WhseId,
                                AreaId = newlocation.AreaId,
                                ZoneId = newlocation.ZoneId,
                                SourceOrder = stockTake.StockTakeKey,
                                StorerKey = "",
                                LocId = newlocation.Id,
                                LocationType = newlocation.LocationType,
                                Lot = OrderPrefix.STOCKTAKE.ToInt() + IdHelper.NextId().ToString(),
                                Lpn = models[i].Lpn,
                                Ctn = "",
                                Sku = sku.Sku,
                                Packkey = "1-1-1-1",
                                Uom = "",
                                ContainerType = ContainerType.NO,
                                QtyPalletizeInProcess = 0,
                                Qty = models[i].Qty.ToDecimal(),
                                QtyExpected = 0,
                                QtyAllocated = 0,
                                QtyPicked = 0,
                                PendingMoveIn = 0,
                                HoldFlag = HoldFlag.IS_ADJUST_TAKE,
                                QcFlag = QcFlag.QUALIFIED,
                                ArchiveQty = 0,
                                ArchiveDate = DateTimeHelper.DefaultTime,
                                AllocateStationId = 0,
                                Po = "",
                                Mo = "",
                                Lottable01 = DateTimeHelper.DefaultTime,
                                Lottable02 = DateTimeHelper.DefaultTime,
                                Lottable03 = "",
                                Lottable04 = "",
                                Lottable05 = "",
                                Lottable06 = "",
                                Lottable07 = "",
                                Lottable08 = "",
                                Lottable09 = "",
                                Lottable10 = "",
                                RefId = models[i].RefId,
                                StockTakeStatus = stockTake.StockTakeStatus,
                                Remark = "",
                                Enabled = Enabled.YES,
                            };
                            if (commit)
                            {
                                commit = await _repository.AddAsync(stockTakeDiffrent, uow);
                            }
                        }
                    }
                    ///所有盘点数量，如果等于零，不需要后续的出入库操作，直接结束
                    var stockTakeTotalQty = models.Sum(t => t.Qty.ToDecimal());
                    if (stockTakeTotalQty == 0)
                    {
                        if (commit)
                        {
                            uow.Commit();
                        }
                        return ResultModel.Result(commit);
                    }


                    #region 生成盘点设备任务
                    // The original storage location of the container is where the return task will
                    // end.
                    var inventoryLocation = await _locationRepository.GetAsync(models[0].LocId);
                    if (inventoryLocation == null)
                    {
                        return ResultModel.Failed("库存储位不存在");
                    }
                    /// 查找站点
                    var locationStart = await _locationRepository.QueryAll(new LocationQueryModel { StationCode = models[0].StartPoint, Enabled = Enabled.YES });

                    var startStation = locationStart.Where(t =>t.ExAreaType == AreaType.AUTO_STORE
                    && (t.LocationType == LocationType.UPSTAIR_IN_OUT_POINT || t.LocationType == LocationType.DOWNSTAIR_IN_OUT_POINT)).FirstOrDefault();
                    if (startStation == null)
                    {
                        return ResultModel.Failed($"请求站点{models[0].StartPoint}不存在");
                    }
                    ///查找设备入库口
                    var locationList = await _locationRepository.QueryAll(new LocationQueryModel { Group = startStation.Group, Layer = startStation.Layer });
                    var locationLast = locationList.Where(t =>(t.LocationType == LocationType.UPSTAIR_IN_OUT_POINT || t.LocationType == LocationType.DOWNSTAIR_IN_OUT_POINT)
                        && t.ExAreaType != AreaType.AUTO_STORE).ToList();
                    if (locationLast.Count == 0)
                    {
                        return ResultModel.Failed($"请求站点{models[0].StartPoint}没有对应的立库入库口");
                    }
                    // The entry point must sit in the same area and lane as the original location,
                    // otherwise the container has no route back.
                    var inLocation = locationLast.Where(t => t.AreaId == inventoryLocation.AreaId && t.Lane == inventoryLocation.Lane).FirstOrDefault();

                    if (inLocation == null)
                    {
                        return ResultModel.Failed($"入库口与原储位路线不通，请检查入库口");
                    }
                    // At least one enabled automatic facility in that area and lane must be ON or
                    // in ERROR; the first such one is assigned to the task.
                    var facilityList = await _facilityRepository.Find(m => m.AreaId == inventoryLocation.AreaId && m.Lane == inventoryLocation.Lane && m.FacilityType == FacilityType.AUTO && m.Enabled == Enabled.YES).ToListAsync();
                    var doList = facilityList.Where(t => t.FacilityStatus == FacilityStatus.ON || t.FacilityStatus == FacilityStatus.ERROR).ToList();
                    if (doList.Count == 0)
                    {
                        return ResultModel.Failed($"原储位对应的{inventoryLocation.Lane}巷道堆垛机不可用");
                    }
                    // If the entry point has a facility, its open normal tasks headed to it must
                    // stay below its MultiTask limit. For example, a limit of 3 with 3 open tasks
                    // rejects the submit.
                    FacilityEntity _facilityFirst = await _facilityRepository.Find(m => m.LocationId == inLocation.Id && m.Enabled == Enabled.YES).FirstAsync();

                    if (_facilityFirst != null)
                    {
                        ///检测出口任务总量，超过maxTask不做
                        var int_maxTask = 0;
                        var listInventory = await _repositoryLogisticsTask.Find(m => (m.LogisticsStatus == LogisticsStatus.START
                        || m.LogisticsStatus == LogisticsStatus.ASSIGN
                        || m.LogisticsStatus == LogisticsStatus.EXECUTING) && m.LogisticsDevice == LogisticsDevice.NORMAL && m.Enabled == Enabled.YES && m.LocTo == _facilityFirst.LocationId).ToListAsync();
                        int_maxTask = listInventory.ToList().Count;
                        if (!(int_maxTask < _facilityFirst.MultiTask))
                        {
                            return ResultModel.Failed("立库入库口【{0}】未结任务数已达设定上限：{1}".FormatTo(_facilityFirst.FacilityCode, _facilityFirst.MultiTask.ToString()));
                        }
                    }
                    // The container code for the tasks comes from positive-available inventory at
                    // the location that carries the stocktake-adjustment hold flag. If no such row
                    // exists, the submit fails.
                    var inventoryList = await _repositoryInventory.Find(t => t.LocId == models[0].LocId
                    && (t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty) > 0 && t.HoldFlag == HoldFlag.IS_ADJUST_TAKE).ToListAsync();
                    if (inventoryList.Count == 0)
                    {
                        return ResultModel.Failed($"盘点储位ID{models[0].LocId}没有对应的库存");
                    }
                    // One group id links the stacker task and the optional shuttle task created
                    // below.
                    var strategyGroup = IdHelper.NextId().ToString();
                    // This STOCK_IN task with the stocktake key as source order and the container
                    // code is the one StockTakeBathAdjust later waits for.
                    var deviceTask = new LogisticsTaskEntity
                    {
                        WhseId = inLocation.WhseId,
                        AreaId = inLocation.AreaId,
                        LogisticsDevice = LogisticsDevice.NORMAL,
                        Lpn = inventoryList[0].Lpn,
                        ContainerType = inventoryList[0].ContainerType,
                        SourceOrder = stockTake.StockTakeKey,
                        LogisticsType = LogisticsType.STOCK_IN,
                        Group = strategyGroup,
                        GroupPriority = 0,
                        Priority = inventoryLocation.PickOrder,
                        DoDevice = doList.FirstOrDefault().Id.ToInt(),
                        LocFrom = inLocation.Id,
                        LocTo = inventoryLocation.Id,
                        StartTime = DateTime.Now,
                        FinishTime = DateTimeHelper.DefaultTime,
                        LogisticsStatus = LogisticsStatus.START,
                        Enabled = Enabled.YES
                    };
                    if (commit)
                    {
                        commit = await _repositoryLogisticsTask.AddAsync(deviceTask, uow);
                    }
                    // The location is reserved for the returning container until the task
                    // completes.
                    inventoryLocation.Lpn = inventoryList[0].Lpn;
                    inventoryLocation.TakeUpType = TakeUpType.IS_WAIT;
                    if (commit)
                    {
                        commit = await _locationRepository.UpdateAsync(inventoryLocation, uow);
                    }
                    #endregion

                    #region 生成盘点设备出库任务
                    // A shuttle task from the station to the entry point is added only when the
                    // station has no enabled facility, or its facility discharges automatically.
                    var facility = await _facilityRepository.Find(m => m.LocationId == startStation.Id && m.Enabled == Enabled.YES).FirstAsync();
                    if (facility == null || facility.DischargeMode == DischargeMode.AUTO)
                    {
                        var outDeviceTask = new LogisticsTaskEntity
                        {
                            WhseId = inLocation.WhseId,
                            AreaId = inLocation.AreaId,
                            LogisticsDevice = LogisticsDevice.SHUTTLE_CAR,
                            Lpn = inventoryList[0].Lpn,
                            SourceOrder = stockTake.StockTakeKey,
                            ContainerType = inventoryList[0].ContainerType,
                            LogisticsType = LogisticsType.STOCK_IN,
                            Group = strategyGroup,
                            GroupPriority = 0,
                            Priority = 0,
                            DoDevice = 0,
                            LocFrom = startStation.Id,
                            LocTo = inLocation.Id,
                            LocMiddle = "",
                            LocEnd = "",
                            LogisticsStatus = LogisticsStatus.START,
                            StartTime = DateTime.Now,
                            FinishTime = DateTimeHelper.DefaultTime,
                            Enabled = Enabled.YES
                        };
                        if (commit)
                        {
                            commit = await _repositoryLogisticsTask.AddAsync(outDeviceTask, uow);
                        }
                    }
                    #endregion
                    if (commit)
                    {
                        // Everything is committed at once. Any write that returned false stops the
                        // commit, and the method then returns a failure.
                        uow.Commit();
                    }
                    else
                    {
                        return ResultModel.Result(false);
                    }


                }
                return ResultModel.Success();
            }
            catch (Exception ex)
            {
                // Any exception becomes a failure carrying the exception text; the stocktake
                // status change and all other writes stay uncommitted.
                return ResultModel.Failed($"提交失败{ex.Message}");
            }

        }

    }

}
