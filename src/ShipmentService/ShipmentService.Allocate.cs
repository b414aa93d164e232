/*
 * Allocates stock to one outbound order. It first marks the order as executing, then builds a pool
 * of matching inventory rows for every order line. It turns quantities into picking records,
 * inventory reservations, location reservations and barcode status changes. Stock in an Asrs area
 * is also handed to ShipmentLogisticsTask together with a stacker, an out port and a pick station
 * whose open-task counts are under their limits. Each line is filled row by row in sorted order
 * until its open quantity is covered, and transfer-linked orders also move their transfer header
 * and lines to picking. All writes go through one unit of work, which is committed here only when
 * this method opened it and every step succeeded; on failure the execute flag is put back to
 * Default.
 */
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Core.Extensions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.BarcodeInfo.Models;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Facility.Models;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Picking.Models;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.ShipmentDetail.Models;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SkuMasterData.Models;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.Transfer.Models;
using SysaTro.Module.Wms.Domain.TransferDetail;
using SysaTro.Module.Wms.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    /// <summary>
    /// 出库单服务
    /// </summary>
    public partial class ShipmentService : IShipmentService
    {
        /// <summary>
        /// 出库分配(拣货区)
        /// </summary>
        /// <param name="model">出库单信息</param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDAllocate(ShipmnetAllocateModel model, IUnitOfWork uow = null)
        {
            //出库分配
            var IResult = true;
            // Collects task ways for the whole call. Each ShipmentLogisticsTask call receives this
            // list, the port and station capacity checks below discount tasks whose source already
            // appears in it, and the KNAPP check after allocation walks it. It is cleared in the
            // finally block.
            var _logisticsTaskWays = new List<Application.WmsCore.Abstractions.LogisticsTaskWay>();
            #region 验证
            // A null request returns before the try block, so the finally block does not run, and
            // no execute flag has been set yet.
            if (model == null)
            {
                IResult = false;
                return ResultModel.Failed("出库分配异常=>请求报文为空");
            }
            // In this method outsite stays false and Defaultstation stays 0, so every ternary on
            // outsite below takes the pick-station branch.
            bool outsite = false;

            int Defaultstation = 0;
            // Holds the reason the most recent inventory row was skipped. Each skip overwrites it,
            // and only the last value reaches the partial-allocation message at the end.
            string error = string.Empty;
            var logisticsTaskPaths = new List<Application.Core.LogisticsTaskPath>();
            List<LocationEntity> ports = new List<LocationEntity>();//出库口
            List<LocationEntity> sTAStations = new List<LocationEntity>();//STA站点
            List<InventoryEntity> consignmentStockDeltaAddInventoryEntities = new List<InventoryEntity>();
            var mathcInventorylist = new List<InventoryEntity>();
            #endregion
            //获取托盘、容器出库口站点
            List<LocationEntity> avStationAreaDelivery = new List<LocationEntity>();
            List<LocationEntity> sTAStationAndits = new List<LocationEntity>();
            List<LocationEntity> stockOutPorts = new List<LocationEntity>();
            List<LogisticsTaskEntity> LogisticsTaskOuts = new List<LogisticsTaskEntity>();//同一个巷道出库口任务数量
            List<LogisticsTaskEntity> LogisticsTaskPickStations = new List<LogisticsTaskEntity>();//同一个巷道拣货口任务数量
            // outLocationEntity and pickLocationEntity start as empty entities and carry the last
            // chosen port and station across rows and lines. The capacity loops set them to null
            // when every candidate is full, and the checks after each row and after each line read
            // that null.
            LocationEntity outLocationEntity = new LocationEntity();
            LocationEntity pickLocationEntity = new LocationEntity();
            List<ShipmentEntity> shipmentList = new List<ShipmentEntity>();
            // shipmentEntity starts as an empty entity; if a failure happens before the order is
            // loaded, the catch and finally blocks work on this empty one.
            var shipmentEntity = new ShipmentEntity();
            bool isasrs = false;
            int outAreaId = 0;
            // logFlag stays true when the caller supplied the unit of work. It turns false only
            // when this method opens its own, and then this method is the one that commits.
            bool logFlag = true;
            const string logMessage = "STDAllocate--出库分配异常=>";
            try
            {
                var configModel = _configProvider.Get<WmsConfig>();
                // An id of zero or less fails inside the try block, so the finally block runs with
                // IResult false.
                if (model.ShipmentId <= 0)
                {
                    IResult = false;
                    await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), model.ShipmentId.ToString(), model.ShipmentId.ToString(), string.Format("出库单ID【{0}】参数异常", model.ShipmentId.ToString()));
                    return ResultModel.Failed(string.Format("出库分配异常=>出库单ID【{0}】参数异常", model.ShipmentId.ToString()));
                }
                //开始分配时直接变更分配状态
                lock (this)
                {
                    // The lock makes the lookup and the switch to ExecuteFlag.Execute one step for
                    // callers sharing this service instance. Only synchronous calls sit inside it,
                    // since await cannot appear in a lock. An empty result fails the call as a
                    // missing or ineligible order.
                    shipmentList = _repository.QueryAutoAllocate(new ShipmentQueryModel { Id = model.ShipmentId }); //获取之前状态不允许被分配

                    if (shipmentList.Count == 0)
                    {
                        IResult = false;
                        return ResultModel.Failed("出库分配异常=>出库单ID：" + model.ShipmentId + ",不存在或不满足分配条件");
                    }
                    // This update runs without the unit of work, so the Execute flag is written
                    // apart from the allocation changes. The finally block resets it to Default if
                    // anything later fails.
                    shipmentEntity = _repository.Get(model.ShipmentId);
                    shipmentEntity.ExecuteFlag = ExecuteFlag.Execute;
                    IResult = IResult && _repository.Update(shipmentEntity);
                }
                // Without a caller's unit of work a new one is opened here, and logFlag set to
                // false marks that this method must commit it.
                if (uow == null)
                {
                    uow = _dbContext.NewUnitOfWork();
                    logFlag = false;
                }

                // Only an area of type AutoStore skips routing. For any other area, or when the
                // area is not found, the order's path and its stations are resolved first.
                var areaids = await _areaRepository.GetAsync(shipmentEntity.AreaId);
                if (areaids != null)
                {
                    isasrs = areaids.AreaType == AreaType.AutoStore;
                }
                if (!isasrs)
                {
                    var logisticsTaskPath = await GetShipmentPathRote(shipmentEntity);
                    if (!logisticsTaskPath.Successful)
                    {
                        IResult = false;
                        await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntity.ExternShipmentKey, shipmentEntity.ExternShipmentKey, "外部出库单号【" + shipmentEntity.ExternShipmentKey + "】,【" + logisticsTaskPath.Msg + "】");
                        return ResultModel.Failed("出库分配异常=>外部出库单号【" + shipmentEntity.ExternShipmentKey + "】,【" + logisticsTaskPath.Msg + "】");
                    }
                    logisticsTaskPaths = logisticsTaskPath.Data;

                    // Only the first path is used to look up out ports and pick stations; later
                    // rows are intersected with these. For AutoStore orders, ports and sTAStations
                    // stay empty.
                    var shipmentstation = await GetShipmentStationList(logisticsTaskPaths[0]);
                    if (!shipmentstation.Successful)
                    {
                        IResult = false;
                        await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntity.ExternShipmentKey, shipmentEntity.ExternShipmentKey, "出库分配异常=>外部单号【" + shipmentEntity.ExternShipmentKey + "】,【" + shipmentstation.Msg + "】");
                        return ResultModel.Failed("出库分配异常=>外部单号【" + shipmentEntity.ExternShipmentKey + "】,【" + shipmentstation.Msg + "】");
                    }
                    ports = shipmentstation.Data.OutPorts;
                    sTAStations = shipmentstation.Data.Stations;
                }


                // Each tactic flag is on when the order's own tactic list holds it, or when the
                // config has an enabled ShipmentAllocate entry with the matching numeric code.
                // tactics4013 feeds AppendAllocate in both inventory queries. tactics4010 skips
                // the stock sufficiency check and lets a partly allocated order still count as
                // allocated. tactics4080 turns on the configurable sort.
                var tactics = _utils.ResolveTactics(shipmentEntity.Tactics);
                var tactics4013 = tactics.Exists(m => m.Equals(WorkflowTactics.StorageToOneStepMove))
                                    || configModel.TacticsConfig.Exists(m =>
                                            m.WorkflowStep == WorkflowStep.ShipmentAllocate
                                            && (int)m.StepTactics == 4013
                                            && m.Enabled == Enabled.Yes); //从储位到一步位整板
                var tactics4040 = tactics.Exists(m => m.Equals(WorkflowTactics.StockCreateEmptyBox))
                                    || configModel.TacticsConfig.Exists(m =>
                                            m.WorkflowStep == WorkflowStep.ShipmentAllocate
                                            && (int)m.StepTactics == 4040
                                            && m.Enabled == Enabled.Yes); //缺量生成空箱
                var tactics4010 = tactics.Exists(m => m.Equals(WorkflowTactics.OnlyMaterial))
                                    || configModel.TacticsConfig.Exists(m =>
                                            m.WorkflowStep == WorkflowStep.ShipmentAllocate
                                            && (int)m.StepTactics == 4010
                                            && m.Enabled == Enabled.Yes); //只发材料
                var tactics4080 = tactics.Exists(m => m.Equals(WorkflowTactics.AllocScanCode))
                                    || configModel.TacticsConfig.Exists(m =>
                                            m.WorkflowStep == WorkflowStep.ShipmentAllocate
                                            && (int)m.StepTactics == 4080
                                            && m.Enabled == Enabled.Yes); //扫码分配
                // Each row returned by QueryAutoAllocate is mapped to a detail entity; the cast
                // requires the mapper to produce a List.
                var shipmentDetails = (List<ShipmentDetailEntity>)_mapper.Map<IEnumerable<ShipmentDetailEntity>>(shipmentList);

                #region  出库单明细分配
                // First pass: builds the pool of candidate inventory for all lines, and fails
                // early when a line's stock cannot cover it.
                for (var k = 0; k < shipmentDetails.Count; k++)
                {
                    var queryModel = new InventoryAllocateModel();
                    queryModel.WhseId = shipmentEntity.WhseId;
                    queryModel.AreaId = shipmentDetails[k].AllocateAreaId;
                    queryModel.HoldFlag = shipmentEntity.HoldFlag;
                    queryModel.QcFlag = shipmentEntity.QcFlag;
                    queryModel.AppendAllocate = tactics4013;       //追加分配
                    // Criteria by priority: the line's LPN alone, else its carton code alone, else
                    // owner, SKU and lot attributes 03 to 10. Warehouse, area, hold flag, QC flag
                    // and the append setting apply in every case.
                    if (shipmentDetails[k].Lpn.NotNull())
                    {
                        queryModel.Lpn = shipmentDetails[k].Lpn;      //明细级--箱码
                    }
                    else if (shipmentDetails[k].Ctn.NotNull())
                    {
                        queryModel.Ctn = shipmentDetails[k].Ctn;      //明细级--外箱码
                    }
                    else
                    {
                        queryModel.StorerKey = shipmentEntity.StorerKey;
                        queryModel.Sku = shipmentDetails[k].Sku;      //明细级
                        queryModel.Lottable03 = shipmentDetails[k].Lottable03;//明细级
                        queryModel.Lottable04 = shipmentDetails[k].Lottable04;//明细级
                        queryModel.Lottable05 = shipmentDetails[k].Lottable05;//明细级
                        queryModel.Lottable06 = shipmentDetails[k].Lottable06;//明细级
                        queryModel.Lottable07 = shipmentDetails[k].Lottable07;//明细级
                        queryModel.Lottable08 = shipmentDetails[k].Lottable08;//明细级
                        queryModel.Lottable09 = shipmentDetails[k].Lottable09;//明细级
                        queryModel.Lottable10 = shipmentDetails[k].Lottable10;//明细级
                    }

                    var invertorylist = (List<InventoryEntity>)await _inventoryrepository.AllocateQuery(queryModel);
                    // The check sums ExAvailableQty over every returned row, before the
                    // standing-duration filter runs. Example: rows of 3 and 5 against an open
                    // quantity of 10 fail the order; with tactics4010 on, the line goes on with 8.
                    if (!tactics4010)
                    {
                        //非只发材料，验证可用量
                        if ((invertorylist.Sum(t => t.ExAvailableQty)) < shipmentDetails[k].OpenQty)
                        {
                            IResult = false;
                            await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentDetails[k].ShipmentKey, shipmentDetails[k].Id.ToString(),
                           "出库单号【" + shipmentDetails[k].ShipmentKey + "】，明细ID【" + shipmentDetails[k].Id + "】，料号【" + shipmentDetails[k].Sku + "】,可用库存不足");
                            return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】，明细ID【" + shipmentDetails[k].Id + "】，料号【" + shipmentDetails[k].Sku + "】,可用库存不足");
                        }
                    }
                    // Keeps rows whose Lottable02 date is at least StandingDuration hours old.
                    // Example: a duration of 24 keeps a lot dated 30 hours ago and drops one dated
                    // 10 hours ago.
                    if (shipmentDetails[k].StandingDuration > 0)
                    {
                        //批次熟化时间
                        invertorylist = invertorylist.Where(m => (DateTime.Now - m.Lottable02).TotalHours >= (double)shipmentDetails[k].StandingDuration).ToList();
                    }
                    // Rows are merged into the pool. The DistinctBy after the loop then keeps one
                    // row per inventory Id when several lines match the same stock.
                    consignmentStockDeltaAddInventoryEntities = consignmentStockDeltaAddInventoryEntities.Union(invertorylist).ToList();
                }
                consignmentStockDeltaAddInventoryEntities = consignmentStockDeltaAddInventoryEntities.DistinctBy(m => m.Id).ToList();
                // An empty pool resets the execute flag inside the unit of work and fails. The
                // finally block then resets it again outside the unit of work.
                if (consignmentStockDeltaAddInventoryEntities.Count == 0)
                {
                    shipmentEntity.ExecuteFlag = ExecuteFlag.Default;
                    await _repository.UpdateAsync(shipmentEntity, uow);
                    IResult = false;
                    await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntity.ExternShipmentKey, shipmentEntity.ExternShipmentKey, "库存不足或被其它订单占用");
                    return ResultModel.Failed("出库分配异常=>库存不足或被其它订单占用");
                }
                // Second pass: each line draws its matching rows from the pool, sorts them and
                // allocates until its open quantity is covered.
                for (var k = 0; k < shipmentDetails.Count; k++)
                {
                    // One picking key per line: every picking record created for this line shares
                    // it. It is the Picking prefix value followed by a new id.
                    string pickingKey = OrderPrefix.Picking.ToInt().ToString() + IdHelper.NextId().ToString();
                    var selectInventoryModel = new InventoryAllocateModel();
                    selectInventoryModel.WhseId = shipmentEntity.WhseId;
                    selectInventoryModel.AreaId = shipmentDetails[k].AllocateAreaId;
                    selectInventoryModel.HoldFlag = shipmentEntity.HoldFlag;
                    selectInventoryModel.QcFlag = shipmentEntity.QcFlag;
                    selectInventoryModel.AppendAllocate = tactics4013;       //追加分配
                    if (shipmentDetails[k].Lpn.NotNull())
                    {
                        selectInventoryModel.Lpn = shipmentDetails[k].Lpn;      //明细级--箱码
                    }
                    else if (shipmentDetails[k].Ctn.NotNull())
                    {
                        selectInventoryModel.Ctn = shipmentDetails[k].Ctn;      //明细级--外箱码
                    }
                    else
                    {
                        selectInventoryModel.StorerKey = shipmentEntity.StorerKey;
                        selectInventoryModel.Sku = shipmentDetails[k].Sku;      //明细级
                        selectInventoryModel.Lottable03 = shipmentDetails[k].Lottable03;//明细级
                        selectInventoryModel.Lottable04 = shipmentDetails[k].Lottable04;//明细级
                        selectInventoryModel.Lottable05 = shipmentDetails[k].Lottable05;//明细级
                        selectInventoryModel.Lottable06 = shipmentDetails[k].Lottable06;//明细级
                        selectInventoryModel.Lottable07 = shipmentDetails[k].Lottable07;//明细级
                        selectInventoryModel.Lottable08 = shipmentDetails[k].Lottable08;//明细级
                        selectInventoryModel.Lottable09 = shipmentDetails[k].Lottable09;//明细级
                        selectInventoryModel.Lottable10 = shipmentDetails[k].Lottable10;//明细级
                    }


                    // MatchAllocate selects from the pooled rows with the same criteria as the
                    // first pass instead of querying again.
                    mathcInventorylist = _inventoryrepository.MatchAllocate(consignmentStockDeltaAddInventoryEntities, selectInventoryModel);

                    //检查Sku是否为混箱，如果是则优先出整箱，禁止配置修改,默认批次排序
                    if (shipmentDetails[k].Sku.NotNull())
                    {
                        // A line whose SKU has master data of type Package or Mixed is sorted by
                        // ExLocationCategory ascending, then ExInsideOrOutside descending.
                        SkuMasterDataEntity skuMasterData = await _skuMasterDataRepository.Find(m => m.Sku == shipmentDetails[k].Sku).FirstAsync();
                        if (skuMasterData != null
                            && (skuMasterData.SkuType == SkuType.Package || skuMasterData.SkuType == SkuType.Mixed))
                        {
                            var AllocateSortJson = "[{\"PropertyName\":\"ExLocationCategory\",\"Ascending\":true},{\"PropertyName\":\"ExInsideOrOutside\",\"Ascending\":false}]";
                            mathcInventorylist.SortList(AllocateSortJson);
                        }
                    }
                    //明细级出库分配排序为空时则取配置的排序规则
                    if (tactics4080)
                    {
                        // With tactics4080 on, the line's own sort JSON wins, else the params of
                        // the first enabled 4080 config entry. This sort runs after the package
                        // sort above, so it sets the final order when both apply.
                        if (shipmentDetails[k].AllocateSortJson.NotNull())
                        {
                            mathcInventorylist.SortList(shipmentDetails[k].AllocateSortJson);
                        }
                        else
                        {
                            var sort = configModel.TacticsConfig.Where(m => m.WorkflowStep == WorkflowStep.ShipmentAllocate
                                && (int)m.StepTactics == 4080
                                && m.Enabled == Enabled.Yes).FirstOrDefault();
                            if (sort != null)
                            {
                                var StepTacticsParams = sort.StepTacticsParams;//排序条件
                                mathcInventorylist.SortList(StepTacticsParams);
                            }

                        }
                    }

                    // allocateqty starts at the line's OpenQty and counts down over the inventory
                    // rows.
                    decimal allocateqty = shipmentDetails[k].OpenQty;
                    // Rows are walked in sorted order. A row that fails a check records a reason
                    // in error and is skipped. The loop ends early only when a row covers the rest
                    // of the quantity.
                    for (var i = 0; i < mathcInventorylist.Count; i++)
                    {
                        // A row with a positive InventoryDuration is skipped while its
                        // ExInventoryFlag equals the description of YesOrNo.No.
                        if (mathcInventorylist[i].InventoryDuration > decimal.Zero)
                        {
                            if (mathcInventorylist[i].ExInventoryFlag == YesOrNo.No.ToDescription())
                            {
                                error = "库存熟化时长不足";
                                continue;
                            }
                        }

                        // Rows with nothing available are skipped before any location lookup.
                        if (mathcInventorylist[i].ExAvailableQty == decimal.Zero)
                        {
                            error = "库存可用数量不足";
                            continue;
                        }
                        var StationId = 0;
                        // The row's location decides the route. An Asrs location needs a stacker,
                        // a free out port and a free pick station; any other location uses the
                        // order's place of loading.
                        LocationEntity locationEntity = await _locationRepository.GetAsync(mathcInventorylist[i].LocId);

                        if (locationEntity.AreaType == AreaType.Asrs) //获取设备站点信息
                        {
                            //Step 2.1：立库获取对应设备ID
                            var facility = await _utils.GetFacility(locationEntity.AreaId, locationEntity.Lane);
                            // Without a stacker facility for the row's area and lane, only this
                            // row is skipped, not the order.
                            if (!facility.Successful)
                            {
                                error = "找不到可用堆垛机设备";
                                continue;
                            }
                            var facilitys = facility.Data;
                            // The first facility's id becomes DoDevice on the task model.
                            StationId = facilitys[0].Id.ToInt();

                            //Step 2.3：获取该堆垛机的立库出库口位置获取
                            var locations = await _locationRepository.QueryAll(new LocationQueryModel { AreaId = locationEntity.AreaId, Lane = locationEntity.Lane, Enabled = Enabled.Yes });

                            // Candidates are the enabled in and out ports of the same area and
                            // lane, minus any whose ExAreaType is LiftShuttle. Finding none is a
                            // hard failure for the whole order, not a skip.
                            var avStationAsrs = locations.Where(t => (t.LocationType == LocationType.OutPort || t.LocationType == LocationType.InPort) && t.ExAreaType != AreaType.LiftShuttle).ToList();
                            if (avStationAsrs.Count == 0)
                            {
                                IResult = false;
                                await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentDetails[k].ShipmentKey, shipmentDetails[k].Id.ToString(), "库存所在巷道【" + locationEntity.Lane + "】没有配置立库出库" +
                                "口");
                                return ResultModel.Failed("出库分配异常=>库存所在巷道【" + locationEntity.Lane + "】没有配置立库出库口");
                            }
                            //获取提升机与站台的交集
                            stockOutPorts = GetOutports(avStationAsrs, ports);
                            // stockOutPorts is the overlap between these lane ports and the path's
                            // out ports; sTAStationAndits below is the overlap with the path's
                            // pick stations. An empty overlap skips the row.
                            if (stockOutPorts.Count == 0)
                            {
                                error = "找不到库存出库口与拣货出库口的交集";
                                continue;
                            }
                            //获取提升机与STA站台的交集
                            sTAStationAndits = GetPickStations(avStationAsrs, sTAStations);
                            if (sTAStationAndits.Count == 0)
                            {
                                error = "找不到库存出库口同组同层的拣货口站点";
                                continue;
                            }
                            //Step 2.4：获取满足未结任务数的出库口
                            foreach (var stockOutPort in stockOutPorts)
                            {
                                // Ports are tried in order. For a port with an enabled facility,
                                // open tasks to it in status 10, 20 or 30 are counted, minus one
                                // for each whose From already appears in _logisticsTaskWays. The
                                // port is taken when MultiTask exceeds that count. Example:
                                // MultiTask 3 with 4 open tasks, 2 from sources already listed,
                                // gives a count of 2, so the port is taken.
                                outLocationEntity = stockOutPort;
                                var Outstation = await _facilityRepository.Find(m => m.LocationId == stockOutPort.Id && m.Enabled == Enabled.Yes).FirstAsync();

                                if (Outstation != null)
                                {
                                    //找对应库位上相应出库口的所有待结束任务
                                    LogisticsTaskOuts = (List<LogisticsTaskEntity>)await _logisticsTaskRepository
                                        .Find(m => m.LocTo == stockOutPort.Id && ((int)m.LogisticsStatus == 10 || (int)m.LogisticsStatus == 20 || (int)m.LogisticsStatus == 30) && m.Enabled == Enabled.Yes).ToListAsync();
                                    var logisticsTaskWays = (List<Application.WmsCore.Abstractions.LogisticsTaskWay>)_mapper.Map<IEnumerable<Application.WmsCore.Abstractions.LogisticsTaskWay>>(LogisticsTaskOuts);
                                    int mathcLogisticsTask = LogisticsTaskOuts.Count();
                                    if (_logisticsTaskWays.Count > 0)
                                    {
                                        foreach (var item2 in logisticsTaskWays)
                                        {
                                            if (_logisticsTaskWays.Where(m => m.From == item2.From).Count() > 0)
                                            {
                                                mathcLogisticsTask--;
                                            }
                                        }
                                    }
                                    //获取出库口任务满足未结束数量小于设置值
                                    if (Outstation.MultiTask > mathcLogisticsTask)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // A full port clears the choice. If every port is full,
                                        // outLocationEntity ends null and the row is skipped.
                                        outLocationEntity = null;
                                        error = string.Format("出库口【{0}】未结任务数已达设定上限", stockOutPort.StationCode);
                                        continue;
                                    }
                                }
                                // This break is reached only when the port has no enabled
                                // facility, so such a port is chosen without a task count.
                                break;
                            }

                            //无满足的出库口
                            if (outLocationEntity == null)
                            {
                                // Reaching here means every candidate port was full. The row is
                                // skipped, and this message replaces the per-port one.
                                error = string.Format("拣货站点未结任务数已达设定上限");
                                continue;
                            }
                            //Step 2.5：获取对应库位上相应站台中的所有站点
                            foreach (var pickstation in sTAStationAndits)
                            {
                                // Pick stations follow the same rule as out ports. A station
                                // without an enabled facility is taken as is; otherwise its open
                                // tasks, less those from sources already in _logisticsTaskWays,
                                // must stay under MultiTask.
                                pickLocationEntity = pickstation;
                                var Pickstation = await _facilityRepository.Find(m => m.LocationId == pickstation.Id && m.Enabled == Enabled.Yes).FirstAsync();
                                if (Pickstation != null)
                                {
                                    //找对应库位上相应拣货口的所有待结束任务
                                    LogisticsTaskPickStations = (List<LogisticsTaskEntity>)await _logisticsTaskRepository
                                        .Find(m => m.LocTo == pickstation.Id && ((int)m.LogisticsStatus == 10 || (int)m.LogisticsStatus == 20 || (int)m.LogisticsStatus == 30) && m.Enabled == Enabled.Yes).ToListAsync();
                                    var logisticsTaskWays = (List<Application.WmsCore.Abstractions.LogisticsTaskWay>)_mapper.Map<IEnumerable<Application.WmsCore.Abstractions.LogisticsTaskWay>>(LogisticsTaskPickStations);
                                    int mathcLogisticsTask = LogisticsTaskPickStations.Count();
                                    if (_logisticsTaskWays.Count > 0)
                                    {
                                        foreach (var item2 in logisticsTaskWays)
                                        {
                                            if (_logisticsTaskWays.Where(m => m.From == item2.From).Count() > 0)
                                            {
                                                mathcLogisticsTask--;
                                            }
                                        }
                                    }

                                    //获组匹配的站点任务列表并且满足未结束数量小于设置值
                                    if (Pickstation.MultiTask > mathcLogisticsTask)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        pickLocationEntity = null;
                                        error = string.Format("拣货站点【{0}】未结任务数已达设定上限", pickstation.StationCode);
                                        continue;
                                    }
                                }
                                break;
                            }

                            //无满足的拣配口
                            if (pickLocationEntity == null)
                            {
                                error = string.Format("拣货站点未结任务数已达设定上限");
                                continue;
                            }

                            // The task model carries the row, the stacker id, the order's paths
                            // and the chosen port and station.
                            var shipmentLogisticsTaskModel = new ShipmentLogisticsTaskModel
                            {
                                ShipmentEntity = shipmentEntity,
                                InventoryEntity = mathcInventorylist[i],
                                DoDevice = StationId,
                                LogisticsTaskPaths = logisticsTaskPaths,
                                OutPortLoctationEntity = outLocationEntity,
                                PickStationLoctationEntity = pickLocationEntity,
                                Udf01 = mathcInventorylist[i].Udf01,
                                Udf02 = mathcInventorylist[i].Udf02,
                                Udf03 = mathcInventorylist[i].Udf03
                            };
                            // SourceOrderType on the task model becomes TransferOrder only when an
                            // enabled, not yet completed transfer has the order's external key.
                            // The quantity bookings below use the request's SourceOrderType
                            // instead.
                            if (!string.IsNullOrEmpty(shipmentEntity.ExternShipmentKey))
                            {
                                var transferEntity = await _transferRepository.Find(t => t.TransferKey == shipmentEntity.ExternShipmentKey && t.Enabled == Enabled.Yes && t.TransferStatus < TransferStatus.Completed).FirstAsync();
                                if (transferEntity != null)
                                {
                                    shipmentLogisticsTaskModel.SourceOrderType = SourceOrderType.TransferOrder;
                                }
                            }
                            // ShipmentLogisticsTask writes through the same unit of work and
                            // receives _logisticsTaskWays. Its failure ends the whole allocation.
                            var logisticsTaskResult = await ShipmentLogisticsTask(shipmentLogisticsTaskModel, _logisticsTaskWays, uow);
                            if (!logisticsTaskResult.Successful)
                            {
                                IResult = false;
                                return ResultModel.Failed(string.Format("出库分配异常=>{0}", logisticsTaskResult.Msg));
                            }
                        }
                        else
                        {
                            // For non-Asrs stock, the first location whose StationCode equals
                            // PlaceOfLoading serves as both pick and out location. When none
                            // matches, pickLocationEntity keeps its value from earlier rows or its
                            // initial empty entity. The row's area is kept in outAreaId for the
                            // order header.
                            var placeOfLoading = await _locationRepository.Find(m => m.StationCode == shipmentEntity.PlaceOfLoading).FirstAsync();
                            if (placeOfLoading != null)
                            {
                                pickLocationEntity = placeOfLoading;
                            }
                            outLocationEntity = pickLocationEntity;
                            outAreaId = locationEntity.AreaId;
                        }

                        // A row already reserved for a station (AllocateStationId above 0) is used
                        // only if that station is the one chosen now. Example: a row held for
                        // station 12 is skipped when the current pick station is 15.
                        if (mathcInventorylist[i].AllocateStationId > 0
                            && (outsite ? Defaultstation != mathcInventorylist[i].AllocateStationId : pickLocationEntity.Id != mathcInventorylist[i].AllocateStationId))
                        {
                            error = "不满足库存追加分配条件";
                            continue;
                        }
                        // This row holds less than the quantity still needed, so everything it has
                        // available is allocated. Example: 10 needed and 4 available gives a
                        // picking of 4, leaving allocateqty at 6 for the next row.
                        if ((allocateqty > mathcInventorylist[i].ExAvailableQty) && (mathcInventorylist[i].ExAvailableQty > 0))
                        {
                            //Step 5：产生拣货单
                            PickingEntity pickingEntity = new PickingEntity
                            {
                                WhseId = shipmentEntity.WhseId,
                                AreaId = outLocationEntity.AreaId,
                                ParentEntity = "",
                                ShipmentKey = shipmentEntity.ShipmentKey,
                                ParentId = shipmentDetails[k].Id,
                                PickingKey = pickingKey,
                                Priority = 1,
                                PickingStatus = PickingStatus.NotHair,
                                Loc = mathcInventorylist[i].LocId,
                                Lot = mathcInventorylist[i].Lot,
                                ReceiptLot = mathcInventorylist[i].ReceiptLot,
                                RefLot = shipmentDetails[k].RefLot,
                                Lpn = mathcInventorylist[i].Lpn,
                                Ctn = mathcInventorylist[i].Ctn,
                                Sku = mathcInventorylist[i].Sku,
                                SkuName = mathcInventorylist[i].SkuName,
                                QtyPicking = mathcInventorylist[i].ExAvailableQty,
                                QtyAllocated = mathcInventorylist[i].ExAvailableQty,
                                QtyPicked = decimal.Zero,
                                Enabled = Enabled.Yes,
                                PickStation = pickLocationEntity.Id,
                                Lottable01 = mathcInventorylist[i].Lottable01,
                                Lottable02 = mathcInventorylist[i].Lottable02,
                                Lottable03 = mathcInventorylist[i].Lottable03,
                                Lottable04 = mathcInventorylist[i].Lottable04,
                                Lottable05 = mathcInventorylist[i].Lottable05,
                                Lottable06 = mathcInventorylist[i].Lottable06,
                                Lottable07 = mathcInventorylist[i].Lottable07,
                                Lottable08 = mathcInventorylist[i].Lottable08,
                                Lottable09 = mathcInventorylist[i].Lottable09,
                                Lottable10 = mathcInventorylist[i].Lottable10,

                            };
                            // Quantities and PickStation come from the whole row. AreaId comes
                            // from the out location, which for non-Asrs stock is the pick
                            // location.
                            IResult = IResult && (await _pickingRepository.AddAsync(pickingEntity, uow));

                            // The line's allocated total and allocateqty move by the same amount,
                            // so OpenQty minus allocateqty always equals what this line has
                            // allocated in this call.
                            shipmentDetails[k].Qtyallocated += mathcInventorylist[i].ExAvailableQty;
                            shipmentDetails[k].ShipmentDetailStatus = ShipmentDetailStatus.Allocating;
                            IResult = IResult && await _detailrepository.UpdateAsync(shipmentDetails[k], uow);
                            allocateqty -= mathcInventorylist[i].ExAvailableQty;
                            // A request SourceOrderType of TransferOrder books against
                            // QtyTransfer; OutboundOrder and any other value book against
                            // QtyAllocated.
                            switch (model.SourceOrderType)
                            {
                                case SourceOrderType.OutboundOrder:
                                    mathcInventorylist[i].QtyAllocated += mathcInventorylist[i].ExAvailableQty;
                                    break;
                                case SourceOrderType.TransferOrder:
                                    mathcInventorylist[i].QtyTransfer += mathcInventorylist[i].ExAvailableQty;
                                    break;
                                default:
                                    mathcInventorylist[i].QtyAllocated += mathcInventorylist[i].ExAvailableQty;
                                    break;
                            }

                            // Recording the station here means a later line reaching this row
                            // passes the station check above only with the same pick station.
                            mathcInventorylist[i].AllocateStationId = outsite ? Defaultstation : pickLocationEntity.Id;
                            IResult = IResult && await _inventoryrepository.UpdateAsync(mathcInventorylist[i], uow);

                            //调拨出库 要将外部调拨信息状态回写为配货中
                            if (model.SourceOrderType == SourceOrderType.TransferOrder)
                            {
                                // k equal to 0 limits the header update to rows of the first line;
                                // it still runs once for each allocated row of that line.
                                if (k == 0)
                                {
                                    if (shipmentEntity.ExternShipmentKey.IsNull())
                                    {
                                        IResult = false;
                                        return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】,关联调拨单号(外部出库单号)异常");
                                    }
                                    var transfer = await _transferRepository.Find(m => m.TransferKey == shipmentEntity.ExternShipmentKey).FirstAsync();
                                    if (transfer == null)
                                    {
                                        IResult = false;
                                        return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】,关联调拨单号(外部出库单号)【" + shipmentEntity.ExternShipmentKey + "】找不到调拨单");
                                    }
                                    transfer.TransferStatus = TransferStatus.Picking;

                                    IResult = IResult && await _transferRepository.UpdateAsync(transfer, uow);
                                }

                                if (shipmentDetails[k].ExternLine.IsNull())
                                {
                                    IResult = false;
                                    return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】，明细号【" + shipmentDetails[k].ShipmentLine + "】,关联调拨明细ID异常");
                                }
                                // ExternLine is converted with ToInt and matched together with the
                                // order's external key.
                                var transferLine = shipmentDetails[k].ExternLine.ToInt();
                                var transferdetail = await _transferDetailRepository.Find(m => m.TransferKey == shipmentEntity.ExternShipmentKey && m.TransferLine == transferLine).FirstAsync();
                                if (transferdetail == null)
                                {
                                    IResult = false;
                                    return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】，明细号【" + shipmentDetails[k].ShipmentLine + "】,关联调拨明细号【" + shipmentDetails[k].ExternLine + "】找不到调拨明细");
                                }
                                transferdetail.TransferDetailStatus = TransferDetailStatus.Picking;

                                IResult = IResult && await _transferDetailRepository.UpdateAsync(transferdetail, uow);
                            }

                            //更新库位占用状态(预占出库)
                            locationEntity.TakeUpType = TakeUpType.ReservationOut;
                            // The source location is marked as reserved for outbound, and the
                            // first barcode record with the row's LPN is set to Bound.
                            IResult = IResult && await _locationRepository.UpdateAsync(locationEntity, uow);

                            var barcodeInfoLists = await _barcodeInfoRepository.Find(m => m.Lpn == mathcInventorylist[i].Lpn).ToListAsync();
                            BarcodeInfoEntity barcodeInfoListsLpn = barcodeInfoLists.FirstOrDefault();
                            //更新LPN绑定关系
                            if (barcodeInfoListsLpn != null)
                            {
                                barcodeInfoListsLpn.Status = BarcodeStatus.Bound;
                                IResult = IResult && await _barcodeInfoRepository.UpdateAsync(barcodeInfoListsLpn, uow);
                            }
                        }
                        else if ((allocateqty <= mathcInventorylist[i].ExAvailableQty) && (allocateqty > 0))
                        {
                            // This row covers everything still needed. Example continued: with 6
                            // still needed and 8 available, 6 is booked on the row and a picking
                            // of 6 is created.
                            switch (model.SourceOrderType)
                            {
                                case SourceOrderType.OutboundOrder:
                                    mathcInventorylist[i].QtyAllocated += allocateqty;
                                    break;
                                case SourceOrderType.TransferOrder:
                                    mathcInventorylist[i].QtyTransfer += allocateqty;
                                    break;
                                default:
                                    mathcInventorylist[i].QtyAllocated += allocateqty;
                                    break;
                            }

                            mathcInventorylist[i].AllocateStationId = outsite ? Defaultstation : pickLocationEntity.Id;
                            IResult = IResult && await _inventoryrepository.UpdateAsync(mathcInventorylist[i], uow);
                            // Unlike the branch above, the inventory row is saved before the
                            // picking record is added; both go through the same unit of work.
                            PickingEntity pickingEntity = new PickingEntity
                            {
                                WhseId = shipmentEntity.WhseId,
                                AreaId = outLocationEntity.AreaId,
                                ParentEntity = "",
                                ShipmentKey = shipmentEntity.ShipmentKey,
                                ParentId = shipmentDetails[k].Id.ToLong(),
                                PickingKey = pickingKey,
                                Priority = 1,
                                PickingStatus = PickingStatus.NotHair,
                                Loc = mathcInventorylist[i].LocId,
                                Lot = mathcInventorylist[i].Lot,
                                ReceiptLot = mathcInventorylist[i].ReceiptLot,
                                RefLot = shipmentDetails[k].RefLot,
                                Lpn = mathcInventorylist[i].Lpn,
                                Ctn = mathcInventorylist[i].Ctn,
                                Sku = mathcInventorylist[i].Sku,
                                SkuName = mathcInventorylist[i].SkuName,
                                QtyPicking = allocateqty,
                                QtyAllocated = allocateqty,
                                QtyPicked = decimal.Zero,
                                Enabled = Enabled.Yes,
                                PickStation = pickLocationEntity.Id,
                                Lottable01 = mathcInventorylist[i].Lottable01,
                                Lottable02 = mathcInventorylist[i].Lottable02,
                                Lottable03 = mathcInventorylist[i].Lottable03,
                                Lottable04 = mathcInventorylist[i].Lottable04,
                                Lottable05 = mathcInventorylist[i].Lottable05,
                                Lottable06 = mathcInventorylist[i].Lottable06,
                                Lottable07 = mathcInventorylist[i].Lottable07,
                                Lottable08 = mathcInventorylist[i].Lottable08,
                                Lottable09 = mathcInventorylist[i].Lottable09,
                                Lottable10 = mathcInventorylist[i].Lottable10,
                            };
                            IResult = IResult && (await _pickingRepository.AddAsync(pickingEntity, uow));

                            // The line reaches Allocating here, just as in the branch above;
                            // whether it is fully covered is judged only after all lines.
                            shipmentDetails[k].Qtyallocated += allocateqty;
                            shipmentDetails[k].ShipmentDetailStatus = ShipmentDetailStatus.Allocating;
                            IResult = IResult && await _detailrepository.UpdateAsync(shipmentDetails[k], uow);
                            //调拨出库 要将外部调拨信息状态回写为配货中
                            if (model.SourceOrderType == SourceOrderType.TransferOrder)
                            {
                                if (k == 0)
                                {
                                    if (shipmentEntity.ExternShipmentKey.IsNull())
                                    {
                                        IResult = false;
                                        return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】,关联调拨单号(外部出库单号)异常");
                                    }
                                    var transfer = await _transferRepository.Find(m => m.TransferKey == shipmentEntity.ExternShipmentKey).FirstAsync();
                                    if (transfer == null)
                                    {
                                        IResult = false;
                                        return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】,关联调拨单号(外部出库单号)【" + shipmentEntity.ExternShipmentKey + "】找不到调拨单");
                                    }
                                    transfer.TransferStatus = TransferStatus.Picking;

                                    IResult = IResult && await _transferRepository.UpdateAsync(transfer, uow);
                                }

                                if (shipmentDetails[k].ExternLine.IsNull())
                                {
                                    IResult = false;
                                    return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】，明细号【" + shipmentDetails[k].ShipmentLine + "】,关联调拨明细ID异常");
                                }
                                var transferLine = shipmentDetails[k].ExternLine.ToInt();
                                var transferdetail = await _transferDetailRepository.Find(m => m.TransferKey == shipmentEntity.ExternShipmentKey && m.TransferLine == transferLine).FirstAsync();
                                if (transferdetail == null)
                                {
                                    IResult = false;
                                    return ResultModel.Failed("出库分配异常=>出库单号【" + shipmentDetails[k].ShipmentKey + "】，明细号【" + shipmentDetails[k].ShipmentLine + "】,关联调拨明细号【" + shipmentDetails[k].ExternLine + "】找不到调拨明细");
                                }
                                transferdetail.TransferDetailStatus = TransferDetailStatus.Picking;

                                IResult = IResult && await _transferDetailRepository.UpdateAsync(transferdetail, uow);
                            }

                            //更新库位占用状态(预占出库)
                            locationEntity.TakeUpType = TakeUpType.ReservationOut;
                            IResult = IResult && await _locationRepository.UpdateAsync(locationEntity, uow);

                            var barcodeInfoLists = await _barcodeInfoRepository.Find(m => m.Lpn == mathcInventorylist[i].Lpn).ToListAsync();
                            BarcodeInfoEntity barcodeInfoListsLpn = barcodeInfoLists.FirstOrDefault();
                            //更新LPN绑定关系
                            if (barcodeInfoListsLpn != null)
                            {
                                barcodeInfoListsLpn.Status = BarcodeStatus.Bound;
                                IResult = IResult && await _barcodeInfoRepository.UpdateAsync(barcodeInfoListsLpn, uow);
                            }
                            // Once the line is covered the row loop stops, and the rows after it
                            // stay in the pool for later lines.
                            break;
                        }
                    }

                    //无满足的出库口
                    if (outLocationEntity == null)
                    {
                        // These checks read the port and station left by the last row handled. If
                        // that row's route attempt found every candidate full, the whole order
                        // fails, even when earlier rows of the line were allocated.
                        IResult = false;
                        await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentDetails[k].ShipmentKey, shipmentDetails[k].Id.ToString(), "立库出库口【" + string.Join(",", avStationAreaDelivery.Select(m => m.StationCode).ToList()) + "】未结任务数已达设定上限");
                        return ResultModel.Failed("出库分配异常=>立库出库口【" + string.Join(",", avStationAreaDelivery.Select(m => m.StationCode).ToList()) + "】未结任务数已达设定上限");
                    }
                    //无满足的拣配口
                    if (pickLocationEntity == null)
                    {
                        IResult = false;
                        await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentDetails[k].ShipmentKey, shipmentDetails[k].Id.ToString(),
                            "出库分配异常=>拣货站点【" + string.Join(",", sTAStationAndits.Select(m => m.StationCode).ToList()) + "】未结任务数已达设定上限");
                        return ResultModel.Failed("出库分配异常=>拣货站点【" + string.Join(",", sTAStationAndits.Select(m => m.StationCode).ToList()) + "】未结任务数已达设定上限");
                    }
                }
                #endregion
                #region 分配任务
                //分配成功 则更新出库通知单状态为已分配状态
                if (shipmentDetails.Sum(t => t.OriginalQty + t.AdjustedQty - t.QtypreAllocated - t.Qtyallocated - t.QtyPicked - t.ShippedQty) == 0)
                {
                    // The order is complete when, summed over all lines, original plus adjusted
                    // quantity minus pre-allocated, allocated, picked and shipped quantity comes
                    // to zero. Example: a single line of 10 with 10 allocated sums to 0. The
                    // header area then becomes outAreaId when non-Asrs stock set it, else the out
                    // port's area.
                    shipmentEntity.AreaId = outAreaId != 0 ? outAreaId : outLocationEntity.AreaId;
                    shipmentEntity.ExecuteFlag = ExecuteFlag.Completed;
                    shipmentEntity.ShipmentStatus = ShipmentStatus.Allocated;

                    await _repository.UpdateAsync(shipmentEntity, uow);
                }

                else
                {
                    // With tactics4010, a shortfall still marks the order Allocated, but the
                    // execute flag goes back to Default and only the last skip reason is logged.
                    // IResult is left as it is, so the call can still succeed and commit.
                    if (tactics4010)
                    {
                        shipmentEntity.ExecuteFlag = ExecuteFlag.Default;
                        shipmentEntity.ShipmentStatus = ShipmentStatus.Allocated;

                        await _repository.UpdateAsync(shipmentEntity, uow);
                        error = "出库单【" + shipmentEntity.ShipmentKey + "】有部分明细未分配完，原因：" + error;
                        await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntity.ExternShipmentKey, shipmentEntity.ShipmentKey, error);
                    }
                    else
                    {
                        // Without that tactic, a shortfall fails the order, and the finally block
                        // resets the execute flag.
                        IResult = false;
                        error = "出库单【" + shipmentEntity.ShipmentKey + "】有部分明细未分配完，原因：" + error;
                        await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntity.ExternShipmentKey, shipmentEntity.ShipmentKey, error);
                        return ResultModel.Failed("出库分配异常=>" + error);
                    }
                }

                // For each task way on a KNAPP device, if QueryByLocId for its From location
                // returns any task whose LogisticsDevice value is 10, the order fails.
                for (var i = 0; i < _logisticsTaskWays.Count; i++)
                {
                    if (_logisticsTaskWays[i].LogisticsDevice == LogisticsDevice.KNAPP)   //KNAPP 设备LogisticsDevice =10，则判断之前同一个设备是否存在未结案任务
                    {
                        var locationlogic = await _logisticsTaskRepository.QueryByLocId(_logisticsTaskWays[i].From);

                        if (locationlogic.Count > 0)
                        {
                            var shipmentEntitylogic = locationlogic.Where(t => (int)t.LogisticsDevice == 10).FirstOrDefault();
                            if (shipmentEntitylogic != null)
                            {
                                IResult = false;
                                await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntitylogic.ReceiptLot, shipmentEntitylogic.Id.ToString(), "取货储位ID：" + shipmentEntitylogic.LocFrom + "，有未结案堆垛机出库任务，ID：" + shipmentEntitylogic.Id);
                                return ResultModel.Failed("出库分配异常=>取货储位ID：" + shipmentEntitylogic.LocFrom + "，有未结案堆垛机出库任务，ID：" + shipmentEntitylogic.Id);
                            }
                        }
                    }

                }
                #endregion

                // Only a unit of work opened here is committed, and only when every step left
                // IResult true; a caller-supplied one is left to the caller.
                if (!logFlag)
                {
                    if (IResult)
                        uow.Commit();
                }

                return ResultModel.Result(IResult);
            }
            catch (Exception e)
            {
                IResult = false;
                // The log keeps only the exception message, while the returned failure carries the
                // full exception text.
                await _messageLogger.MessageLog(logMessage, MethodBase.GetCurrentMethod(), shipmentEntity.ExternShipmentKey, shipmentEntity.ExternShipmentKey, e.Message);
                return ResultModel.Failed("出库分配执行异常 =>" + e?.ToString());
            }
            finally
            {
                // Any failure inside the try block puts the execute flag back to Default; this
                // update goes without the unit of work. The task way list is emptied in every
                // case.
                if (IResult == false)
                {
                    shipmentEntity.ExecuteFlag = ExecuteFlag.Default;
                    await _repository.UpdateAsync(shipmentEntity);
                }
                _logisticsTaskWays.Clear();
            }

        }
    }
}
