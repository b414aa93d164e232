/*
 * Pre-allocates inventory to the open lines of one outbound shipment and reserves the matched
 * stock rows. The shipment header is first marked Running under a lock. A first pass queries
 * candidate stock for every line into a shared, de-duplicated cache. A second pass matches each
 * line against that cache and reserves rows in order, splitting a row when it holds more than the
 * line still needs. Writes go through one unit of work that is committed only while status stays
 * true, and the finally block sets the header back to Free whenever status ends false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Container;
using SysaTro.Module.Wms.Domain.ShipmentDetail.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Infrastructure;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    public partial class ShipmentService : IShipmentService
    {
        /// <summary>
        /// Returns a failed result for a null model, a bad id, a shipment that does not qualify,
        /// missing stock or, without the FIFO tactic, any line left short. Otherwise it returns
        /// ResultModel.Result(status), which is false if any repository write reported failure.
        /// </summary>
        public async Task<IResultModel> STDPreAllocate(ShipmnetAllocateModel model, IUnitOfWork uow = null)
        {
            List<LogisticsTaskWay> taskWays = new List<LogisticsTaskWay>();
            // Shared success flag, cleared by every failure path; the finally block reads it to
            // decide whether to free the shipment header again.
            bool status = true;
            // This check sits outside the try, so returning here skips the finally block and no
            // header update is attempted.
            if (model == null)
            {
                status = false;
                return ResultModel.Failed($"出库分配异常=>请求报文为空");
            }
            #region Variable
            bool ret = false;
            decimal qty = 0;
            string message = string.Empty;
            List<LogisticsTaskPath> stdPaths = new List<LogisticsTaskPath>();
            List<LocationEntity> LocationGood = new List<LocationEntity>();
            List<LocationEntity> LocationBad = new List<LocationEntity>();
            List<InventoryEntity> cacheInventory = new List<InventoryEntity>();
            List<InventoryEntity> invs = new List<InventoryEntity>();
            List<LocationEntity> stdLocation = new List<LocationEntity>();
            List<LocationEntity> AllAssocNeedLocations = new List<LocationEntity>();
            List<LocationEntity> NeedLocations = new List<LocationEntity>();
            List<LogisticsTaskEntity> needTaskEntity = new List<LogisticsTaskEntity>();
            List<LogisticsTaskEntity> stdTaskEntity = new List<LogisticsTaskEntity>();
            LocationEntity Destroylocation = new LocationEntity();
            LocationEntity Transferlocation = new LocationEntity();
            List<ShipmentEntity> ShipmentList = new List<ShipmentEntity>();
            #endregion
            // Starts as an empty entity so the catch and finally blocks can read it even when the
            // load below never ran.
            ShipmentEntity currShipment = new ShipmentEntity();
            Int32 tryCout = 0;
            // isRetry is never set to true here, so the commit at the end depends only on status.
            bool isRetry = false;
            try
            {
                try
                {
                    #region Variable
                    var wmsConfig = _configProvider.Get<WmsConfig>();

                    #endregion

                    #region 参数检测
                    // Returning from here still runs the finally block, with status already false.
                    if (model.ShipmentId <= 0)
                    {
                        status = false;
                        await _messageLogger.MessageLog("STDAllocate--出库分配异常=>", MethodBase.GetCurrentMethod(),
                            model.ShipmentId.ToString(), model.ShipmentId.ToString(),
                            $"出库单ID【{model.ShipmentId.ToString()}】参数异常");
                        return ResultModel.Failed($"出库分配异常=>出库单ID【{model.ShipmentId.ToString()}】参数异常");
                    }
                    #endregion

                    #region 更新出库单执行状态为运行中

                    // Serializes the qualification query and the Running flag update for callers
                    // sharing this instance; the block contains no await, so the repository calls
                    // inside are synchronous.
                    lock (this)
                    {
                        // An empty result means the shipment has no lines that qualify for
                        // pre-allocation, and the call fails before any stock is touched.
                        ShipmentList = _repository.QueryPreAllocate(new ShipmentQueryModel() { Id = model.ShipmentId });
                        if (ShipmentList.Count == 0)
                        {
                            status = false;
                            return ResultModel.Failed($"出库分配异常=>出库单ID：{model.ShipmentId.ToString()},不存在或不满足分配条件");
                        }
                        currShipment = _repository.Get(model.ShipmentId);
                        // Marks the shipment busy; this save passes no unit of work, unlike the
                        // allocation writes that follow.
                        currShipment.ExecuteFlag = ExecuteFlag.Running;
                        status = status && _repository.Update(currShipment);
                    }
                    #endregion

                    #region 分配出库任务

                    // Every later inventory, detail and header write passes this unit of work, and
                    // it is committed only at the end when status is still true.
                    using var unitOfWork = _dbContext.NewUnitOfWork();
                    var currArea = await _areaRepository.GetAsync(currShipment.AreaId);

                    // Each tactic flag below is true when the shipment's own tactics list it or
                    // when the WMS config has an enabled entry for it on the INVENTORY_ALLOCATE
                    // step.
                    List<WorkflowTactics> Tactics = _utils.ResolveTactics(currShipment.Tactics);
                    //是否追加分配
                    bool IsAppendAllocate = Tactics.Exists(m => m.Equals(WorkflowTactics.DS_ALLOC_0001)) ||
                        wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.INVENTORY_ALLOCATE && m.StepTactics == WorkflowTactics.DS_ALLOC_0001 && m.Enabled == Enabled.Enabled);

                    bool IsSortAllocate = Tactics.Exists(m => m.Equals(WorkflowTactics.DS_ALLOC_0004)) ||
                        wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.INVENTORY_ALLOCATE && m.StepTactics == WorkflowTactics.DS_ALLOC_0004 && m.Enabled == Enabled.Enabled);

                    // With FIFO enabled, the total-stock check in the first pass is skipped and a
                    // shipment left partly allocated is still accepted and committed.
                    bool PriorityAllocate = Tactics.Exists(m => m.Equals(WorkflowTactics.FIFO)) ||
                        wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.INVENTORY_ALLOCATE && m.StepTactics == WorkflowTactics.FIFO && m.Enabled == Enabled.Enabled);

                    // The AppendAllocate tactic turns on the custom sort of matched rows in the
                    // second pass.
                    bool disposableAllocate = Tactics.Exists(m => m.Equals(WorkflowTactics.AppendAllocate)) ||
                        wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.INVENTORY_ALLOCATE && m.StepTactics == WorkflowTactics.AppendAllocate && m.Enabled == Enabled.Enabled);

                    // The explicit cast throws if the mapper returns any other IEnumerable than a
                    // List, and the catch block then turns that into a failed result.
                    List<Domain.ShipmentDetail.ShipmentDetailEntity> shipmentDetails = (List<Domain.ShipmentDetail.ShipmentDetailEntity>)_mapper.Map<IEnumerable<Domain.ShipmentDetail.ShipmentDetailEntity>>(ShipmentList);
                    // First pass: for each line, build a stock filter, query candidates from the
                    // database and merge them into cacheInventory.
                    for (int k = 0; k < shipmentDetails.Count; k++)
                    {
                        InventoryAllocateModel allocateModel = new InventoryAllocateModel
                        {
                            WhseId = currShipment.WhseId,
                            AreaId = shipmentDetails[k].AllocateAreaId,
                            HoldFlag = currShipment.HoldFlag,
                            QcFlag = currShipment.QcFlag,
                            AppendAllocate = IsAppendAllocate
                        };
                        //不支持任何料号唯一库存匹配
                        if (shipmentDetails[k].Lpn.NotNull() && shipmentDetails[k].Sku.IsNull())
                        {
                            allocateModel.Lpn = shipmentDetails[k].Lpn;
                        }
                        else if (shipmentDetails[k].Lpn.NotNull() && shipmentDetails[k].Sku.NotNull())
                        {
                            allocateModel.Lpn = shipmentDetails[k].Lpn;
                            allocateModel.Sku = shipmentDetails[k].Sku;
                        }
                        else if (shipmentDetails[k].Ctn.NotNull())
                        {
                            allocateModel.Ctn = shipmentDetails[k].Ctn;
                        }
                        else
                        {
                            allocateModel.StorerKey = currShipment.StorerKey;
                            allocateModel.Sku = shipmentDetails[k].Sku;
                            allocateModel.Lottable03 = shipmentDetails[k].Lottable03;
                            allocateModel.Lottable04 = shipmentDetails[k].Lottable04;
                            allocateModel.Lottable05 = shipmentDetails[k].Lottable05;
                            allocateModel.Lottable06 = shipmentDetails[k].Lottable06;
                            allocateModel.Lottable07 = shipmentDetails[k].Lottable07;
                            allocateModel.Lottable08 = shipmentDetails[k].Lottable08;
                            allocateModel.Lottable09 = shipmentDetails[k].Lottable09;
                            allocateModel.Lottable10 = shipmentDetails[k].Lottable10;
                        }
                        var queryList = await _inventoryrepository.AllocateQuery(allocateModel);

                        //没有库存，分配失败
                        if (!PriorityAllocate)
                        {
                            // Each line's own candidates must cover its OpenQty, checked before
                            // de-duplication; rows of 3 and 4 against an OpenQty of 8 sum to 7 and
                            // fail the whole call. Two lines drawing on the same row can each pass
                            // this check.
                            var qtyTotal = queryList.Sum(t => t.ExAvailableQty);
                            if (qtyTotal < shipmentDetails[k].OpenQty)
                            {
                                status = false;
                                await _messageLogger.MessageLog("STDAllocate--出库分配异常=>", MethodBase.GetCurrentMethod(),
                                    shipmentDetails[k].ShipmentKey, shipmentDetails[k].Id.ToString(),
                                    $"出库单号【{shipmentDetails[k].ShipmentKey}】，明细ID【{shipmentDetails[k].Id}】，料号【{shipmentDetails[k].Sku}】,可用库存不足");
                                return ResultModel.Failed($"出库分配异常=>出库单号【{shipmentDetails[k].ShipmentKey}】，明细ID【{shipmentDetails[k].Id}】，料号【{shipmentDetails[k].Sku}】,可用库存不足");
                            }
                        }

                        // Flagged rows are kept only when InventoryDuration reaches the line's
                        // StandingDuration; unflagged rows are always kept. This filter runs after
                        // the sum above, so that sum can include rows dropped here.
                        if (shipmentDetails[k].StandingDuration > 0)
                        {
                            queryList = queryList.Where(m => (m.ExInventoryFlag == YesOrNo.Yes.ToDescription() && m.InventoryDuration >= shipmentDetails[k].StandingDuration) || m.ExInventoryFlag == YesOrNo.No.ToDescription()).ToList();
                        }
                        // Union uses the entity's default equality, so the same row loaded by two
                        // queries can appear twice until the DistinctBy on Id below.
                        cacheInventory = cacheInventory.Union(queryList).ToList();

                    }
                    cacheInventory = cacheInventory.DistinctBy(m => m.Id).ToList();

                    //没有库存，分配失败
                    if (cacheInventory.Count == 0)
                    {

                        // No candidate stock for any line: the header is freed inside the unit of
                        // work, and because status is now false the finally block frees it again
                        // outside it.
                        currShipment.ExecuteFlag = ExecuteFlag.Free;
                        await _repository.UpdateAsync(currShipment, unitOfWork);
                        status = false;
                        await _messageLogger.MessageLog("STDAllocate--出库分配异常=>", MethodBase.GetCurrentMethod(),
                           currShipment.ExternShipmentKey, currShipment.ExternShipmentKey,
                            "库存不足或被其它订单占用");

                        return ResultModel.Failed($"出库分配异常=>库存不足或被其它订单占用");

                    }

                    // Second pass: the same filter is rebuilt per line but matched against the
                    // in-memory cache, so rows split or re-added for earlier lines are what later
                    // lines see.
                    for (int k = 0; k < shipmentDetails.Count; k++)
                    {
                        InventoryAllocateModel allocateModel = new InventoryAllocateModel
                        {
                            WhseId = currShipment.WhseId,
                            AreaId = shipmentDetails[k].AllocateAreaId,
                            HoldFlag = currShipment.HoldFlag,
                            QcFlag = currShipment.QcFlag,
                            AppendAllocate = IsAppendAllocate
                        };

                        //不支持任何料号唯一库存匹配
                        if (shipmentDetails[k].Lpn.NotNull() && shipmentDetails[k].Sku.IsNull())
                        {
                            allocateModel.Lpn = shipmentDetails[k].Lpn;
                        }
                        else if (shipmentDetails[k].Lpn.NotNull() && shipmentDetails[k].Sku.NotNull())
                        {
                            allocateModel.Lpn = shipmentDetails[k].Lpn;
                            allocateModel.Sku = shipmentDetails[k].Sku;
                        }
                        else if (shipmentDetails[k].Ctn.NotNull())
                        {
                            allocateModel.Ctn = shipmentDetails[k].Ctn;
                        }
                        else
                        {
                            allocateModel.StorerKey = currShipment.StorerKey;
                            allocateModel.Sku = shipmentDetails[k].Sku;

                            allocateModel.Lottable03 = shipmentDetails[k].Lottable03;
                            allocateModel.Lottable04 = shipmentDetails[k].Lottable04;
                            allocateModel.Lottable05 = shipmentDetails[k].Lottable05;
                            allocateModel.Lottable06 = shipmentDetails[k].Lottable06;
                            allocateModel.Lottable07 = shipmentDetails[k].Lottable07;
                            allocateModel.Lottable08 = shipmentDetails[k].Lottable08;
                            allocateModel.Lottable09 = shipmentDetails[k].Lottable09;
                            allocateModel.Lottable10 = shipmentDetails[k].Lottable10;
                        }

                        invs = _inventoryrepository.MatchAllocate(cacheInventory, allocateModel);

                        #region 指定料号按有效期分配

                        // Lines naming a Sku look up its master data; Consumable and Material
                        // stock is ordered by ExLocationCategory ascending, then ExInsideOrOutside
                        // descending.
                        if (shipmentDetails[k].Sku.NotNull()) {
                            var SkuMasterData = await _skuMasterDataRepository.Find(m => m.Sku == shipmentDetails[k].Sku, true).FirstAsync();
                            if (SkuMasterData != null) {
                                //按效期分配排序
                                if (SkuMasterData.SkuType == SkuType.Consumable || SkuMasterData.SkuType == SkuType.Material) {
                                    string sortListJson = "[{\"PropertyName\":\"ExLocationCategory\",\"Ascending\":true},{\"PropertyName\":\"ExInsideOrOutside\",\"Ascending\":false}]";
                                    invs.SortList(sortListJson);
                                }
                            }
                        }
                        #endregion

                        //使用配置指定分配
                        if (disposableAllocate)
                        {
                            if (shipmentDetails[k].AllocateSortJson.NotNull())
                            {
                                invs.SortList(shipmentDetails[k].AllocateSortJson);
                            }
                            else
                            {
                                var SortJson = wmsConfig.TacticsConfig.Where(m => m.WorkflowStep == WorkflowStep.INVENTORY_ALLOCATE && m.StepTactics == WorkflowTactics.AppendAllocate && m.Enabled == Enabled.Enabled).FirstOrDefault();
                                if (SortJson != null)
                                {
                                    string sortListJson = SortJson.StepTacticsParams;
                                    invs.SortList(sortListJson);
                                }
                            }
                        }

                        //两种情况满足明细 ①箱框匹配②其他情况先匹配集合内一个库存及以上数量的可用库存
                        decimal canpre = shipmentDetails[k].OpenQty;
                        for (int i = 0; i < invs.Count; i++)
                        {
                            // Flagged rows that have not stood as long as the line requires are skipped.
                            // The reason is kept in message for the partial-allocation log.
                            if (invs[i].InventoryDuration < shipmentDetails[k].StandingDuration)
                            {
                                // Rows that are not flagged pass regardless of their duration.
                                // Only the most recent skip reason survives in message.
                                if (invs[i].ExInventoryFlag == YesOrNo.Yes.ToDescription())
                                {
                                    message = "库存熟化时长不足"; continue;
                                }

                            }
                            if (invs[i].ExAvailableQty==0)
                            {
                                message = "库存可用数量不足"; continue;
                            }
                            var eqlocation = await _locationRepository.GetAsync(invs[i].LocId);
                            // A row already pre-allocated is used again only when its
                            // PreAllocateId equals qty (when ret is set) or Transferlocation.Id
                            // (when it is not); otherwise it is skipped.
                            if (invs[i].PreAllocateId > 0)
                            {
                                if ((ret && qty != invs[i].PreAllocateId) || (!ret && Transferlocation.Id != invs[i].PreAllocateId))
                                {
                                    message = "不满足库存追加分配条件"; continue;
                                }
                            }
                            //1.整箱拆零
                            if (canpre > invs[i].ExAvailableQty && invs[i].ExAvailableQty > 0)
                            {
                                shipmentDetails[k].QtypreAllocated = shipmentDetails[k].QtypreAllocated + invs[i].ExAvailableQty;
                                shipmentDetails[k].ShipmentDetailStatus = ShipmentDetailStatus.PARTIALALLOCATION;
                                // The detail is saved after every partial take, not only once at
                                // the end of the line.
                                status = status && await _detailrepository.UpdateAsync(shipmentDetails[k], unitOfWork);

                                canpre -= invs[i].ExAvailableQty;
                                invs[i].QtyExpected += invs[i].ExAvailableQty;
                                // PreAllocateId links the reserved row to this detail line.
                                invs[i].PreAllocateId = (shipmentDetails[k].Id).ToInt();
                                //更新库存
                                status = status && await _inventoryrepository.UpdateAsync(invs[i], unitOfWork);
                                continue;
                            }
                            //2剩余箱数大于等于库存数
                            if (canpre <= invs[i].ExAvailableQty && canpre > 0)
                            {
                                //刚好匹配
                                if (canpre == invs[i].ExAvailableQty)
                                {
                                    invs[i].QtyExpected += invs[i].ExAvailableQty;
                                    invs[i].PreAllocateId = (shipmentDetails[k].Id).ToInt();
                                    //更新库存
                                    status = status && await _inventoryrepository.UpdateAsync(invs[i], unitOfWork);
                                }
                                else
                                {
                                    // Splits the row. The original keeps Qty minus the needed
                                    // amount and is saved first, and a fresh copy of it goes into
                                    // the cache for later lines. The same object is then reset and
                                    // inserted as a new row holding only the reserved amount.
                                    // Example: a row of 10 with 4 needed leaves the original at 6
                                    // and adds a new row of 4 with QtyExpected 4. Saving the
                                    // original after the reset would overwrite its quantities.
                                    invs[i].Qty = invs[i].Qty - canpre;
                                    status = status && await _inventoryrepository.UpdateAsync(invs[i], unitOfWork);
                                    // The reduced original is reloaded and appended to the cache,
                                    // so later lines in this pass can still match the quantity
                                    // left on it.
                                    cacheInventory.Add(await _inventoryrepository.GetAsync(invs[i].Id));
                                    invs[i].Qty = canpre;
                                    invs[i].QtyPalletizeInProcess = 0;
                                    invs[i].QtyExpected = canpre;
                                    invs[i].QtyAllocated = 0;
                                    invs[i].QtyPicked = 0;
                                    invs[i].Qty = canpre;
                                    invs[i].QtyPicked = 0;
                                    invs[i].QtyTransfer = 0;
                                    invs[i].PendingMoveIn = 0;
                                    invs[i].ArchiveQty = 0;
                                    invs[i].PreAllocateId = (shipmentDetails[k].Id).ToInt();
                                    // The new row gets its own lot, built from the INVLOT prefix
                                    // value followed by a fresh IdHelper id.
                                    invs[i].Lot = (OrderPrefix.INVLOT.ToInt()).ToString() + IdHelper.NextId().ToString();
                                    status = status && await _inventoryrepository.AddAsync(invs[i], unitOfWork);
                                }
                                // The detail stays PARTIALALLOCATION even when the line is now
                                // covered; the header status is decided from the totals after all
                                // lines are processed.
                                shipmentDetails[k].QtypreAllocated = shipmentDetails[k].QtypreAllocated + canpre;
                                shipmentDetails[k].ShipmentDetailStatus = ShipmentDetailStatus.PARTIALALLOCATION;
                                status = status && await _detailrepository.UpdateAsync(shipmentDetails[k], unitOfWork);
                                // Leaves the row loop; if the rows run out first, canpre stays
                                // above zero and the line remains short.
                                break;
                            }

                        }
                    }

                    //判断出库单是全部还是部分，更新出库状态
                    var sum = shipmentDetails.Sum(t => t.OriginalQty + t.AdjustedQty - t.QtypreAllocated - t.Qtyallocated - t.QtyPicked - t.ShippedQty);
                    // Every line is fully covered, so the header becomes HASBEENALLOCATED and
                    // Free.
                    if (sum == 0)
                    {
                        currShipment.ExecuteFlag = ExecuteFlag.Free;
                        currShipment.ShipmentStatus = ShipmentStatus.HASBEENALLOCATED;
                        await _repository.UpdateAsync(currShipment, unitOfWork);
                    }
                    else
                    {
                        // Without FIFO a shortfall fails the call; status false means the commit
                        // below is never reached and the finally block frees the header.
                        if (!PriorityAllocate)
                        {
                            status = false;
                            message = $"出库单【{currShipment.ShipmentKey}】有部分明细未分配完，原因：{message}";
                            await _messageLogger.MessageLog("STDAllocate--出库分配异常=>", MethodBase.GetCurrentMethod(),
                                currShipment.ExternShipmentKey, currShipment.ShipmentKey, message);

                            return ResultModel.Failed($"出库分配异常=>{message}");

                        }
                        else
                        {
                            // With FIFO the header is still marked HASBEENALLOCATED and freed, the
                            // shortfall is only logged, and the unit of work is committed.
                            currShipment.ExecuteFlag = ExecuteFlag.Free;
                            currShipment.ShipmentStatus = ShipmentStatus.HASBEENALLOCATED;
                            await _repository.UpdateAsync(currShipment, unitOfWork);
                            message = $"出库单【{currShipment.ShipmentKey}】有部分明细未分配完，原因：{message}";
                            await _messageLogger.MessageLog("STDAllocate--出库分配异常=>", MethodBase.GetCurrentMethod(),
                                currShipment.ExternShipmentKey, currShipment.ShipmentKey, message);
                        }
                    }

                    // The unit of work is committed only when status is still true; otherwise its
                    // writes are not committed.
                    if (!isRetry)
                        if (status) unitOfWork.Commit();

                    return ResultModel.Result(status);
                    #endregion
                }
                catch (Exception e)
                {
                    // The log uses the external key of whatever header was loaded, or of the empty
                    // entity if the failure came before the load. The returned message carries the
                    // full exception text.
                    status = false;
                    await _messageLogger.MessageLog("STDAllocate--出库分配异常=>", MethodBase.GetCurrentMethod(),
                        currShipment.ExternShipmentKey, currShipment.ExternShipmentKey, e.Message);

                    return ResultModel.Failed($"出库分配执行异常 =>{e?.ToString()}");
                }
            }
            finally
            {
                #region SQL生效
                // Any failure path frees the header with a save that passes no unit of work, so
                // the reset does not depend on the commit above.
                if (!status)
                {
                    currShipment.ExecuteFlag = ExecuteFlag.Free;
                    await _repository.UpdateAsync(currShipment);
                }
                #endregion
                taskWays.Clear();
            }
        }
    }
}
