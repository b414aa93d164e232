/*
 * Allocates stock to outbound shipment lines and creates the movement tasks and pick records that
 * carry the stock out. Inside a lock it selects up to five distinct shipments from
 * QueryAutoAllocate and flags each one as executing. Outside the lock it walks each shipment's
 * detail lines and finds matching inventory, the pick station, an outbound station in the stock's
 * lane and a stacker with spare capacity. It then writes logistics tasks, inventory and location
 * updates, picking rows, transmit log rows and detail and header status through one unit of work.
 * allocateOrdsers links the two phases: each header flagged in the lock gets an entry, and the
 * finally block resets ExecuteFlag to None for any entry not marked as handled.
 */
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Module.Common.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AutoMapper;
using SysaTro.Lib.Utils.Core;

using Newtonsoft.Json;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Lib.Auth.Abstractions;
using Dapper;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask .Models ;
using TaskEg= SysaTro.Module.Wms.Domain.LogisticsTask.LogisticsTaskEntity ;
namespace SysaTro.Module.Wms.Application.ShipmentService

{

    public partial class ShipmentService : IShipmentService
    {
        /// <summary>
        /// A positive shipmentId takes precedence over shipmentKey, and with neither the unfiltered
        /// candidate query is used. Returns Failed when an exception escapes or when a conflicting
        /// task already leaves a stock location for the pick station; otherwise returns Success,
        /// including when individual lines were skipped and only logged.
        /// </summary>
        public async Task<IResultModel> AutoAllocate(long shipmentId, string shipmentKey)
        {
            // topFiveHeader drives both phases: the lock loop flags these headers, and the
            // allocation loop and the final status updates index into the same list.
            var result = new ShipmentHeaderTopFive();
            result.topFiveHeader = new List<ShipmentEntity>();
            // One entry per header flagged as Executing; AllocateFlag becomes true only once the
            // header's final ExecuteFlag has been written, and the finally block reads it to undo
            // the rest.
            var allocateOrdsers = new List<AllocateOrder>();
            // Scratch variable reused for each header read and written below; it carries no state
            // between headers.
            var shipmentHeader = new ShipmentEntity();
            try
            {
                {
                    // Declared outside the lock because the same rows are reused after the lock as
                    // the detail lines of each selected shipment.
                    List<ShipmentEntity> shipmentHeaderQuery;
                    // The lock only serialises callers using this same instance, and C# forbids
                    // await inside a lock body, which is why the update below blocks with
                    // GetAwaiter().GetResult().
                    lock (this)
                    {
                        //只能锁定一个分配单
                        if (shipmentId > 0)
                        {
                            // Id wins when positive, then ShipmentKey; an empty query model is
                            // used when neither is given.
                            shipmentHeaderQuery = _repository.QueryAutoAllocate(new ShipmentQueryModel()
                            { Id = shipmentId });
                        }
                        else if (!string.IsNullOrEmpty(shipmentKey))
                        {
                            shipmentHeaderQuery = _repository.QueryAutoAllocate(new ShipmentQueryModel()
                            { ShipmentKey = shipmentKey });
                        }
                        else
                        {
                            shipmentHeaderQuery = _repository.QueryAutoAllocate(new ShipmentQueryModel());
                        }
                        // Each row carries header fields such as HeaderId, PlaceOfLoading and
                        // AreaId, so one row per ShipmentKey serves as that shipment's header;
                        // GroupBy keeps the keys in first-seen order.
                        var distinctHeaders = shipmentHeaderQuery
      .GroupBy(t => t.ShipmentKey)
      .Select(t => t.First())
      ;
                        // Caps one call at five shipments: rows with keys A,A,B,C,D,E,F give
                        // headers A to E, and F is not touched in this call.
                        result.topFiveHeader = distinctHeaders.Take(5).ToList();

                        // Registering the entry before the update means a header whose update
                        // throws is still reset by the finally block.
                        for (int t = 0; t < result.topFiveHeader.Count; t++)
                        {
                            allocateOrdsers.Add(new AllocateOrder()
                            {
                                ShipmentId = result.topFiveHeader[t].HeaderId,
                                AllocateFlag = false
                            });
                            // Re-reads the full header by HeaderId so the update writes a complete
                            // entity with only ExecuteFlag changed.
                            shipmentHeader = _repository.Get(result.topFiveHeader[t].HeaderId);
                            shipmentHeader.ExecuteFlag = ExecuteFlag.Executing;
                            _repository.UpdateAsync(shipmentHeader).GetAwaiter().GetResult();
                        }
                    }//lock

                    // One unit of work is shared by every header and line below; the using
                    // declaration disposes it when the outer block ends.
                    using var conn = _dbContext.NewUnitOfWork();
                    for (int t = 0; t < result.topFiveHeader.Count; t++)
                    {
                        // A header with no loading place cannot resolve a pick station; its
                        // AllocateFlag stays false, so the finally block sets its ExecuteFlag back
                        // to None.
                        if (string.IsNullOrEmpty(result.topFiveHeader[t].PlaceOfLoading))
                        {
                            _logger.LogError("出库单：[" + result.topFiveHeader[t].ShipmentKey + "] 装货位置为空");
                            continue;
                        }
                        // All query rows with this shipment's key, one per detail line, not only
                        // the representative row chosen earlier.
                        var centerDetail = shipmentHeaderQuery.Where(m => m.ShipmentKey == result.topFiveHeader[t].ShipmentKey).ToList();

                        // These mapped entities are the objects later updated through
                        // _detailrepository, so their allocated quantity and status changes are
                        // what gets persisted.
                        var ShipmentDetailEntity = _mapper.Map<IEnumerable<ShipmentDetailEntity>>(centerDetail).ToList();

                        foreach (var center in ShipmentDetailEntity)
                        {
                            LocationEntity picklocationFirst;
                            var taskways = new List<Taskway>();
                            var taskExtra = new List<Taskway>();
                            //根据出入库模式获取可用的库存
                            var invquery = new InventoryAllocateModel()
                            {
                                AreaId = result.topFiveHeader[t].AreaId,
                                Sku = center.Sku,
                                Lottable03 = center.Lottable03,
                                Lottable04 = center.Lottable04,
                                Lottable05 = center.Lottable05,
                                Lottable06 = center.Lottable06,
                                Lottable07 = center.Lottable07,
                                Lottable08 = center.Lottable08,
                                Lottable09 = center.Lottable09,
                                Lottable10 = center.Lottable10, 
                            };
                            // Stock is matched on the header's area, the line's SKU and lottables
                            // 03 to 10; lottables 01 and 02 are not filtered on, only used for
                            // ordering below.
                            var invlist = await _inventoryrepository.AllocateQuery(invquery);

                            // Skips this detail line only; the other lines of the same shipment
                            // are still processed.
                            if (invlist.Count == 0)
                            {
                                _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 未匹配到库存");
                                continue;
                            }

                            // The second OrderBy becomes the primary key, so rows are ordered by
                            // Lottable02, and because LINQ ordering is stable, rows with equal
                            // Lottable02 keep their Lottable01 order.
                            invlist = invlist.OrderBy(t => t.Lottable01).OrderBy(t => t.Lottable02).ToList();

                            // Total available over all matching rows, used to reject a line before
                            // any task or allocation is written.
                            var invCount = invlist.Sum(t => t.ExAvailableQty);

                            // With OpenQty 10 and rows offering 4 and 5, the total of 9 is short,
                            // so nothing is allocated for this line rather than a partial 9.
                            if (invCount < center.OpenQty)
                            {
                                _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 库存不足");
                                continue;
                            }
                            // Local remaining demand that the row loop below reduces;
                            // center.OpenQty itself is not changed here.
                            decimal openQty = center.OpenQty;

                            //根据拣货站点的标签取到分区的所有出库口
                            var picklocation = await _locationRepository.QueryAll(new LocationQueryModel()
                            {
                                StationCode = result.topFiveHeader[t].PlaceOfLoading,
                                Enabled = Domain.EnumCommon.Enabled.Available,
                            });
                            // The first enabled location with the header's station code becomes
                            // the pick station; its Id is the final destination of the tasks and
                            // the PickStation of the picking rows.
                            picklocationFirst = picklocation.FirstOrDefault();
                            if (picklocationFirst == null)
                            {
                                _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 出库口不存在");
                                continue;
                            }
                            // Accepted when the location is in a picking area, or is a check
                            // station or a return station; anything else skips the line.
                            if (picklocationFirst.ExAreaType != AreaType.PickingArea
                                && picklocationFirst.LocationType != LocationType.CheckStation
                                && picklocationFirst.LocationType != LocationType.ReturnStation)
                            {
                                _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 出库口类型错误");
                                continue;
                            }

                            // Widens to every enabled location in the pick station's Group, so
                            // that the lane stations below can be matched against the whole group.
                            picklocation = await _locationRepository.QueryAll(new LocationQueryModel()
                            {
                                Group = picklocationFirst.Group,
                                Enabled = Domain.EnumCommon.Enabled.Available, 
                            }); ;

                            if (picklocation.Count == 0)
                            {
                                _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 未匹配到出库口");
                                continue;
                            }
                            // Station codes of check or return stations outside the picking area
                            // in this group; a lane's stations must appear in this list to be
                            // used.
                            var pickStationIds = picklocation.Where(t => (t.LocationType == LocationType.CheckStation || t.LocationType == LocationType.ReturnStation)
                            && t.ExAreaType != AreaType.PickingArea).Select(t => t.StationCode).ToList();

                            // Counts only tasks with Enabled value 1 that end at the pick station,
                            // and of those only the Submitted ones count against its limit.
                            var logistics = await _logisticsTaskRepository.Find(m => m.LocTo == picklocationFirst.Id
                            && (int)m.Enabled == 1).ToListAsync();
                            var multiLogistics = logistics.Where(t => t.LogisticsStatus == LogisticsStatus.Submitted).ToList().Count;
                            var maxTasks = 0;

                            // A facility enabled at the pick station sets the task limit through
                            // MultiTask; without one the limit is 1.
                            var multiTask = (await _facilityRepository
                                .Find(m => m.LocationId == picklocationFirst.Id
                                && m.Enabled == Domain.EnumCommon.Enabled.Available).ToListAsync())
                                .FirstOrDefault();
                            if (multiTask == null)
                            {
                                maxTasks = 1;
                            }
                            else
                            {
                                maxTasks = multiTask.MultiTask;
                            }

                            // With MultiTask 2 and two Submitted tasks already heading there, the
                            // line is skipped before any inventory row is tried.
                            if (multiLogistics >= maxTasks)
                            {
                                _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 出库口任务数已达上限");
                                continue;
                            }

                            // Rows are consumed in the sorted order until the demand is met; a row
                            // that fails any check below is skipped and the next row is tried.
                            for (int i = 0; i < invlist.Count; i++)
                            {
                                // A fresh key is generated for each row, even one that is skipped
                                // later.
                                var pickingKey = OrderPrefix.Picking.ToInt().ToString() + IdHelper.NextId().ToString();
                                // The stock's location; its Lane selects the stations and stackers
                                // below, and it is marked FullBox when the row is allocated.
                                var locationEntity = await _locationRepository.GetAsync(invlist[i].LocId);

                                // All enabled locations in the same lane, from which the lane's
                                // outbound station codes are taken.
                                var locList = await _locationRepository.QueryAll(new LocationQueryModel()
                                {
                                    Lane = locationEntity.Lane,
                                    Enabled = Domain.EnumCommon.Enabled.Available,
                                });
                                //获得配置分区每个巷道的出入库站台信息，一个巷道最多四个配置
                                var stationIds = locList.Where(t => (t.LocationType == LocationType.CheckStation || t.LocationType == LocationType.ReturnStation) && t.ExAreaType != AreaType.PickingArea)
                                    .Select(t => t.StationCode).ToList();


                                //过滤合法站台编码
                                var stationQuery = stationIds.Intersect(pickStationIds).ToList();
                                // No station serves both this lane and the pick station's group,
                                // so this row is skipped and the next row is tried.
                                if (stationQuery.Count == 0)
                                {
                                    _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 出库口未匹配到库存出库口");
                                    continue;
                                }
                                // The first shared station code picks the intermediate destination
                                // for the task from the stock location.
                                var locationQuery = new LocationQueryModel()
                                {
                                    StationCode = stationQuery.FirstOrDefault().ToString(),

                                };

                                var loca = await _locationRepository.Query(locationQuery);

                                // This location is the LocTo of the first task and the LocFrom of
                                // any conveyor task to the pick station.
                                var toLocation = loca.FirstOrDefault();

                                // Only enabled stackers in the stock's area and lane whose status
                                // is Normal or Idle are candidates to do the task.
                                var facilities = (await _facilityRepository
                                .Find(m => m.AreaId == locationEntity.AreaId
                                &&  m.Lane == locationEntity.Lane
                                && m.FacilityType == FacilityType.Stacker
                                && m.Enabled == Domain.EnumCommon.Enabled.Available).ToListAsync())
                                .Where(t => t.FacilityStatus == FacilityStatus.Normal || t.FacilityStatus == FacilityStatus.Idle);

                                // Projects to Id and MultiTask, the only fields needed for the
                                // capacity check.
                                var multiTasks = facilities.Select(t => new { t.Id, t.MultiTask }).ToList();
                                if (multiTasks.Count == 0)
                                {
                                    _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 匹配的出库巷道 "
                                        + locationEntity.Lane + " 设备不可用");
                                    continue;
                                }
                                // Zero means no device was chosen; the loop sets it to the first
                                // stacker that has spare capacity.
                                var deviceid = 0;
                                // Stackers are tried in list order and the first one below its
                                // limit wins, so an earlier stacker gets the task before a later
                                // one.
                                for (int j = 0; j < multiTasks.Count; j++)
                                {
                                    var taskModel = new LogisticsTaskQueryModel()
                                    {
                                        DoDevice = multiTasks[j].Id.ToInt()
                                    };


                                    // Counts the stacker's Produced, Assigned and Submitted tasks;
                                    // tasks in other statuses do not use up capacity.
                                    var tasks = (await _logisticsTaskRepository.QueryAll(taskModel)).ToList().Where(t => t.LogisticsStatus == LogisticsStatus.Produced
                                                 || t.LogisticsStatus == LogisticsStatus.Assigned
                                                 || t.LogisticsStatus == LogisticsStatus.Submitted).ToList().Count;
                                    // With MultiTask 3 and three such tasks, this stacker is full
                                    // and the next one is tried.
                                    if (tasks >= multiTasks[j].MultiTask.ToInt())
                                    {
                                        _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine
                                            + " 匹配的设备ID " + multiTasks[j].Id + " 任务数已达上限");
                                        continue;
                                    }
                                    deviceid = multiTasks[j].Id.ToInt();
                                    break;
                                }
                                // Every stacker was at its limit, so this row is skipped.
                                if (deviceid == 0)
                                {
                                    _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine + " 未匹配到可的的设备");
                                    continue;
                                }

                                // The query model only carries LocFrom for the lookup of existing
                                // tasks from the stock location.
                                var taskmodel = new LogisticsTaskQueryModel();
                                taskmodel.LocFrom = invlist[i].LocId;
                                //判断该波次是否已经生成，有可能多个订单合并同一个波次

                                var locFromLogTask = await _logisticsTaskRepository.QueryByLocId(taskmodel.LocFrom.ToInt());

                                // An existing task that already starts at this stock location
                                // prevents a second task from being created for it.
                                var taskfrom = locFromLogTask.FirstOrDefault();
                                // A new task is made only when the location has no task yet and
                                // this from/to pair was not already added for this detail line;
                                // taskways is reset for each detail line.
                                if (taskfrom == null && !taskways.Exists(w => w.From == taskmodel.LocFrom && w.To == toLocation.Id))
                                {
                                    taskways.Add(new Taskway
                                    {
                                        From = invlist[i].LocId,
                                        To = toLocation.Id
                                    });

                                    // One group id is shared by the lane task and any conveyor
                                    // task below, tying the two legs together.
                                    var group = IdHelper.NextId().ToString();

                                    // If the location cannot be reloaded the row is skipped, but
                                    // the from/to pair stays recorded in taskways.
                                    var log = await _locationRepository.QueryById(invlist[i].LocId);
                                    if (log == null)
                                    {
                                        _logger.LogError("出库单 " + center.ShipmentKey + " 明细号 " + center.ShipmentLine +
                                         " 匹配的库存ID " + invlist[i].Id + " 的储位ID异常");
                                        continue;
                                    }

                                    // Lane leg from the stock location to the lane station, run by
                                    // the chosen stacker; Priority comes from the location's
                                    // PickOrder and RefTaskId from the detail's Remarks.
                                    var logisticsTaskEntity = new TaskEg()
                                    {
                                        WhseId = log.WhseId
                                          ,
                                        AreaId = log.AreaId
                                          ,
                                        LogisticsDevice = LogisticsDevice.Empty
                                          ,
                                        Lpn = invlist[i].Lpn
                                          ,
                                        ContainerType = invlist[i].ContainerType
                                          ,
                                        SourceOrder = center.ShipmentKey
                                          ,
                                        LogisticsType = LogisticsType.WhTsfr
                                          ,
                                        Group = group
                                          ,
                                        GroupPriority = 0
                                          ,
                                        Priority = log.PickOrder
                                          ,
                                        DoDevice = deviceid
                                          ,
                                        LocFrom = invlist[i].LocId
                                          ,
                                        LocTo = toLocation.Id
                                          ,
                                        Enabled = Domain.EnumCommon.Enabled.Available
                                          ,
                                        RefTaskId = center.Remarks
                                          ,
                                        StartTime = DateTimeHelper.DefaultTime
                                           
                                          ,
                                        FinishTime = DateTimeHelper.DefaultTime
                                           
                                          ,
                                        LogisticsStatus = LogisticsStatus.Produced
                                    };

                                    // Written through the shared unit of work, so it is committed
                                    // together with this row's allocation below.
                                    await _logisticsTaskRepository.AddAsync(logisticsTaskEntity, conn);

                                    // A second leg is needed only when the lane station is not
                                    // itself the pick station.
                                    if (toLocation.Id != picklocationFirst.Id
                                        && !taskExtra.Exists(w => w.From == toLocation.Id && w.To == picklocationFirst.Id))
                                    {
                                        // The conveyor leg is added only for a pick station in a
                                        // picking area; for check or return stations the lane task
                                        // alone is written.
                                        if (picklocationFirst.ExAreaType == AreaType.PickingArea)
                                        {
                                            var transferTask = new TaskEg()
                                            {
                                                AreaId = log.AreaId,
                                                LogisticsDevice = LogisticsDevice.Conveyor,
                                                Lpn = invlist[i].Lpn,
                                                ContainerType = invlist[i].ContainerType,
                                                SourceOrder = center.ShipmentKey,
                                                LogisticsType = LogisticsType.WhTsfr,
                                                Group = group,
                                                GroupPriority = 0,
                                                Priority = 0,
                                                DoDevice = 0,
                                                LocFrom = toLocation.Id,
                                                LocTo = picklocationFirst.Id,
                                                LocMiddle = string.Empty,
                                                LocEnd = string.Empty,
                                                Enabled = Domain.EnumCommon.Enabled.Available,
                                                StartTime = DateTimeHelper.DefaultTime,
                                                FinishTime = DateTimeHelper.DefaultTime,
                                                LogisticsStatus = LogisticsStatus.Produced
                                            };

                                            await _logisticsTaskRepository.AddAsync(transferTask, conn);
                                        }
                                    }

                                }
                                else
                                {
                                    // Only an existing task from this location that already
                                    // targets the pick station aborts the call; in every other
                                    // case allocation below still proceeds for this row without
                                    // adding a task.
                                    if (taskfrom != null && taskfrom.LocTo.Equals(picklocationFirst.Id))
                                    {
                                        // Returning from inside try still runs the finally block,
                                        // so headers not yet marked as handled get their
                                        // ExecuteFlag reset.
                                        return ResultModel.Failed("拣货站点：From " + taskmodel.LocFrom.ToString() + " To:"
                                            + toLocation.Id.ToString() + " 已有任务");
                                    }
                                }

                                //生成拣货计划
                                if (openQty > invlist[i].ExAvailableQty)
                                {
                                    // Branch for a row that cannot cover the remaining demand: the
                                    // whole available quantity of the row is taken and the loop
                                    // moves on to the next row.
                                    var availableQty = invlist[i].ExAvailableQty;
                                    // The location is marked FullBox in both branches, whatever
                                    // quantity is taken from it.
                                    locationEntity.TakeUpType = TakeUpType.FullBox;
                                    await _locationRepository.UpdateAsync(locationEntity, conn);
                                    // This adds the available quantity, matching the comparison
                                    // above, so a row already partly allocated only gives what is
                                    // left.
                                    invlist[i].QtyAllocated += availableQty;
                                    await _inventoryrepository.UpdateAsync(invlist[i], conn);

                                    // The picked quantity is carried in QtyPicking, while
                                    // QtyAllocated and QtyPicked on the pick record start at zero.
                                    var pick = new PickingEntity()
                                    {
                                        WhseId = locationEntity.WhseId,
                                        AreaId = locationEntity.AreaId,
                                        ParentEntity = string.Empty,
                                        ParentId = center.Id.ToLong(),
                                        PickingKey = pickingKey,
                                        Priority = 1,
                                        Loc = invlist[i].LocId,
                                        Lot = invlist[i].Lot,
                                        Lpn = invlist[i].Lpn,
                                        Sku = center.Sku,
                                        QtyPicking = availableQty,
                                        QtyAllocated = 0,//分配就算已拣取
                                        QtyPicked = 0,
                                        Enabled = Domain.EnumCommon.Enabled.Available,
                                        Remarks = string.Empty,
                                        PickStation = picklocationFirst.Id,
                                        Lottable01 = invlist[i].Lottable01,
                                        Lottable02 = invlist[i].Lottable02,
                                        Lottable03 = invlist[i].Lottable03,
                                        Lottable04 = invlist[i].Lottable04,
                                        Lottable05 = invlist[i].Lottable05,
                                        Lottable06 = invlist[i].Lottable06,
                                        Lottable07 = invlist[i].Lottable07,
                                        Lottable08 = invlist[i].Lottable08,
                                        Lottable09 = invlist[i].Lottable09,
                                        Lottable10 = invlist[i].Lottable10,
                                    };


                                    // The pick record is written before the transmit log row that
                                    // refers to its Id and PickingKey.
                                    await _pickingRepository.AddAsync(pick, conn);

                                    // Logs the new picking row under table Picking and event New,
                                    // with the warehouse taken from the shipment header row.
                                    var logdelcenter = new TransmitLogEntity()
                                    {
                                        WhseId = result.topFiveHeader[t].WhseId,
                                        TableName = "Picking",
                                        EventName = "New",
                                        TransmitLogId = pick.Id,
                                        TransmitLogKey = pick.PickingKey,
                                    };
                                    await _transmitlogRepository.AddAsync(logdelcenter, conn);
                                    //明细和指令中绑定
                                    center.ParentId = result.topFiveHeader[t].HeaderId;
                                    // The detail accumulates across rows: for a need of 10 met by
                                    // rows of 6 and 4, Qtyallocated rises by 6 here and by 4 in
                                    // the other branch.
                                    center.Qtyallocated += availableQty;
                                    // Status is set on each allocated row, so a line that is only
                                    // partly covered still ends as Qtyallocated.
                                    center.ShipmentDetailStatus = ShipmentDetailStatus.Qtyallocated;
                                    await _detailrepository.UpdateAsync(center, conn);

                                    //修改【出库单表】的状态
                                    var re = await _repository.GetAsync(result.topFiveHeader[t].HeaderId);
                                    // The header is re-read on each row; only WaitingAllocation
                                    // moves to Allocating, and other statuses are left as they
                                    // are.
                                    if (re.ShipmentStatus == ShipmentStatus.WaitingAllocation)
                                    {
                                        re.ShipmentStatus = ShipmentStatus.Allocating;
                                        await _repository.UpdateAsync(re, conn);
                                    }

                                    // With 10 still needed and 6 available, 4 remains for the next
                                    // row.
                                    openQty -= availableQty;
                                    // Each allocated row ends in its own Commit call on the shared
                                    // unit of work.
                                    conn.Commit();
                                }
                                else if (openQty <= invlist[i].ExAvailableQty)//如果拣货量小于当前批次的库存，就使用该批次的库存拣货，拣货完成停止拣选
                                {
                                    // Branch for a row that covers the rest of the demand: only
                                    // openQty is taken and the loop stops.
                                    locationEntity.TakeUpType = TakeUpType.FullBox;
                                    await _locationRepository.UpdateAsync(locationEntity, conn);

                                    // Adds the remaining need, not the row's full availability:
                                    // need 4 from a row with 8 available allocates 4.
                                    invlist[i].QtyAllocated += openQty;

                                    await _inventoryrepository.UpdateAsync(invlist[i], conn);

                                    // Same pick record as the other branch, with QtyPicking equal
                                    // to the remaining need.
                                    var pick = new PickingEntity()
                                    {
                                        WhseId = locationEntity.WhseId,
                                        AreaId = locationEntity.AreaId,
                                        ParentEntity = string.Empty,
                                        ParentId = center.Id.ToLong(),
                                        PickingKey = pickingKey,
                                        Priority = 1,
                                        Loc = invlist[i].LocId,
                                        Lot = invlist[i].Lot,
                                        Lpn = invlist[i].Lpn,
                                        Sku = center.Sku,
                                        QtyPicking = openQty,
                                        QtyAllocated = 0,
                                        QtyPicked = 0,
                                        Enabled = Domain.EnumCommon.Enabled.Available,
                                        Remarks = string.Empty,
                                        PickStation = picklocationFirst.Id,
                                        Lottable01 = invlist[i].Lottable01,
                                        Lottable02 = invlist[i].Lottable02,
                                        Lottable03 = invlist[i].Lottable03,
                                        Lottable04 = invlist[i].Lottable04,
                                        Lottable05 = invlist[i].Lottable05,
                                        Lottable06 = invlist[i].Lottable06,
                                        Lottable07 = invlist[i].Lottable07,
                                        Lottable08 = invlist[i].Lottable08,
                                        Lottable09 = invlist[i].Lottable09,
                                        Lottable10 = invlist[i].Lottable10,
                                    };

                                    // Written before the transmit log row so that pick.Id and
                                    // PickingKey are read from the added entity.
                                    await _pickingRepository.AddAsync(pick, conn);

                                    // Same Picking/New transmit log entry as the other branch.
                                    var logdelcenter = new TransmitLogEntity()
                                    {
                                        WhseId = result.topFiveHeader[t].WhseId,
                                        TableName = "Picking",
                                        EventName = "New",
                                        TransmitLogId = pick.Id,
                                        TransmitLogKey = pick.PickingKey,
                                    };
                                    await _transmitlogRepository.AddAsync(logdelcenter, conn);
                                    //明细和指令中绑定
                                    center.ParentId = result.topFiveHeader[t].HeaderId;
                                    // Completes the line's allocation; together with earlier rows
                                    // the total equals the original OpenQty.
                                    center.Qtyallocated += openQty;
                                    center.ShipmentDetailStatus = ShipmentDetailStatus.Qtyallocated;
                                    await _detailrepository.UpdateAsync(center, conn);

                                    //修改【出库单表】的状态
                                    var re = await _repository.GetAsync(result.topFiveHeader[t].HeaderId);

                                    // Moves the header out of WaitingAllocation once, on its first
                                    // allocated row; a later row sees Allocating and writes
                                    // nothing.
                                    if (re.ShipmentStatus == ShipmentStatus.WaitingAllocation)
                                    {
                                        re.ShipmentStatus = ShipmentStatus.Allocating;
                                        await _repository.UpdateAsync(re, conn);
                                    }

                                    // Commits this last row's writes before leaving the loop.
                                    conn.Commit();

                                    // The demand is met, so the remaining inventory rows are not
                                    // looked at for this line.
                                    break;
                                }
                            }

                        }//foreach 出库单明细

                        // Total open quantity over this header's mapped detail lines decides
                        // whether the header is marked Done or returned to None.
                        var openQtys = ShipmentDetailEntity.Sum(t => t.OpenQty);
                        // Zero total open quantity marks the header Done; otherwise it goes back
                        // to None.
                        if (openQtys == 0)
                        {
                            // Re-read so the update writes the current header, including any
                            // status change made during allocation.
                            var ent = await _repository.GetAsync(result.topFiveHeader[t].HeaderId);
                            shipmentHeader = ent;
                            shipmentHeader.ExecuteFlag = ExecuteFlag.Done;
                            await _repository.UpdateAsync(shipmentHeader, conn);

                            // Each header in topFiveHeader has an entry added in the lock loop, so
                            // this lookup finds it; the true flag keeps the finally block from
                            // touching it.
                            allocateOrdsers.Where(o => o.ShipmentId == result.topFiveHeader[t].HeaderId).FirstOrDefault().AllocateFlag = true;

                            conn.Commit();
                        }
                        else
                        {
                            // Header with open quantity left: ExecuteFlag goes back to None
                            // through the same unit of work.
                            var ent = await _repository.GetAsync(result.topFiveHeader[t].HeaderId);
                            shipmentHeader = ent;
                            // Both branches mark the order as handled, so the finally block only
                            // acts on headers that never reached this point.
                            shipmentHeader.ExecuteFlag = ExecuteFlag.None;
                            await _repository.UpdateAsync(shipmentHeader, conn);

                            // Same bookkeeping as the Done branch; the flag records that
                            // ExecuteFlag was written, not that allocation succeeded.
                            allocateOrdsers.Where(o => o.ShipmentId == result.topFiveHeader[t].HeaderId).FirstOrDefault().AllocateFlag = true;

                            conn.Commit();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged as a structured value; headers not yet handled are reset
                // by the finally block.
                _logger.LogError("出库分配失败：{@ex}", ex);
                // The failure message appends the exception's string form to the fixed text.
                return ResultModel.Failed("出库分配失败" + ex);
            }
            finally
            {
                // Runs after success, exception or early return, and covers headers skipped for an
                // empty loading place as well as those never reached.
                foreach (var item in allocateOrdsers)
                {
                    // Only entries still false are reset; their header's ExecuteFlag returns to
                    // None through a plain update, outside the unit of work.
                    if (item.AllocateFlag.Equals(false))
                    {
                        var ent = await _repository.GetAsync(item.ShipmentId);
                        shipmentHeader = ent;
                        shipmentHeader.ExecuteFlag = ExecuteFlag.None;
                        await _repository.UpdateAsync(shipmentHeader);
                    }
                }
               
            }
             
            // Success is returned even when lines were skipped; those cases appear only in the
            // log.
            return ResultModel.Success();
        }
    }
}
