/*
 * Turns a call for one material at a station into a shipment, warehouse tasks and picking entries.
 * It first checks the station, the station's task limit and the outbound ports in its group, then
 * finds the material either from the request or through the container master data, and confirms
 * that the first port's area holds enough available stock. It then writes one shipment header and
 * one detail line and walks the allocatable inventory rows in the order AllocateQuery returns
 * them. For each row whose lane shares a port with the station's group, it picks an output
 * facility and a port under their task limits and writes a pallet task from the slot to the port.
 * When that port is not the station itself, it also writes a shuttle task from the port to the
 * station, then allocates quantity and records a picking entry. Every write goes through one unit
 * of work that is committed once the remaining quantity reaches zero; failures come back as failed
 * results rather than thrown exceptions.
 */
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Utils.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.ContainerMasterData;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Facility.Models;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.Wcs.Models;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 立库出库任务申请
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// Validation failures return before anything is written; once the header is added, the
        /// normal successful path passes through the Commit inside the inventory loop, and any
        /// failure after that point returns without reaching it.
        /// </summary>
        public async Task<IResultModel> RequestOutTask(EquipmentTaskModel model)
        {
            // Exceptions from the repositories, and from the null-forgiving dereferences below,
            // end in the catch at the bottom, so the caller always gets a result model back.
            try
            {
                // Both SKU branches below either return or overwrite this value before it is read,
                // so the new entity itself is never used.
                SkuMasterDataEntity? skuMasterData = new SkuMasterDataEntity();
                //开始事物操作
                using var uow = _dbContext.NewUnitOfWork();
                // 1.检查叫料点位是否存在
                var picklocationFirst = (await _repositoryLocation.Find(m =>
                    m.StationCode == model.TargetPoint && m.Enabled == Enabled.Enabled)
                    .ToListAsync()).FirstOrDefault();
                // If several enabled locations share the station code, the first one returned
                // wins. Its Id is the final destination of every shuttle task and the PickStation
                // of every picking entry.
                if (picklocationFirst == null)
                {
                    return ResultModel.Failed("请求点位 " + model.TargetPoint + "不存在");
                }
                //2.检查一下是否检查叫料口任务数超过上限
                var multiTask = 0;
                var facility = (await _facilityRepository.Find(m => m.LocationId == (long)picklocationFirst.Id && m.Enabled == Enabled.Enabled)
                    .ToListAsync()).FirstOrDefault();
                // A station without an enabled facility has no task ceiling, because the count
                // check below runs only when a facility is found.
                if (facility != null)
                {
                    multiTask = facility.MultiTask;
                    // Tasks are attributed to the station through LocTo, which counts every task
                    // whose destination is this location.
                    var tasks = (await _repository.Find(m => m.LocTo == picklocationFirst.Id && m.Enabled == Enabled.Enabled).ToListAsync()).ToList();
                    // Completed tasks count toward the ceiling together with NotStarted and
                    // InProgress ones. With MultiTask 2, one in-progress task and one completed
                    // task are enough to refuse the request.
                    var locationCount = tasks.Where(t => t.LogisticsStatus == LogisticsStatus.NotStarted || t.LogisticsStatus == LogisticsStatus.InProgress ||
                                        t.LogisticsStatus == LogisticsStatus.Completed).Count();
                    // A MultiTask of 0 refuses every request, since any count is at least 0.
                    if (locationCount >= multiTask)
                    {
                        return ResultModel.Failed("当前叫料点位任务数已达上限");
                    }
                }
                //3.检查请求点位是否在配置的出库口内
                var findoutPoints = await _repositoryLocation.QueryAll(new LocationQueryModel()
                {
                    Group = picklocationFirst.Group,
                    Enabled = Enabled.Enabled
                });
                // Candidate ports come from all enabled locations that share the station's Group,
                // so the group configuration decides which ports may serve this station.
                if (findoutPoints.Count == 0)
                {
                    return ResultModel.Failed("未匹配到叫料点位对应的出库口");
                }
                // Only outbound-buffer and pick-up locations outside buffer areas count as ports.
                // The first entry later fixes the area for the inventory query and the warehouse
                // and area for the shipment, so the order of this list matters.
                var outPoints = findoutPoints.Where(t => (t.LocationType == LocationType.OutboundBuffer || (t.LocationType == LocationType.PickUp)) && (t.ExAreaType != AreaType.Buffer)).ToList();
                if (outPoints.Count == 0)
                {
                    return ResultModel.Failed("未匹配到叫料点位对应的出库口");
                }
                // The list is projected to an anonymous type of Id, StationCode and LocationType
                // so the per-lane candidates inside the loop can be intersected with it by value.
                // Both projections must keep the same property names, types and order, or the two
                // lists stop being the same type.
                var points = outPoints.Select(t => new { t.Id, t.StationCode, t.LocationType }).ToList();
                //4.获取物料信息
                if (string.IsNullOrEmpty(model.Sku))
                {
                    //获取物料
                    var containerMasterDatas = (await _containerMasterDataRepository.Find(m => m.ContainerType == model.ContainerType
                                                            && m.Enabled == Enabled.Enabled)
                                                            .ToListAsync()).ToList();
                    // Without a SKU, the first enabled container master record of the requested
                    // container type is taken, and its ContainerCode is looked up as a SKU in the
                    // material master.
                    var containerMasterDataFirst = containerMasterDatas.FirstOrDefault();
                    if (containerMasterDataFirst == null)
                    {
                        return ResultModel.Failed($"未找到容器主档配置");
                    }
                    var skuMasterDatas = (await _skuMasterDataRepository.Find(m => m.Sku == containerMasterDataFirst.ContainerCode
                                                            && m.Enabled == Enabled.Enabled)
                                                            .ToListAsync()).ToList();
                    if (skuMasterDatas.Count == 0)
                    {
                        return ResultModel.Failed($"未找到物料主档配置");
                    }
                    skuMasterData = skuMasterDatas.FirstOrDefault();
                }
                else
                {
                    // With an explicit SKU the material is read directly; when there are duplicate
                    // enabled records, the first returned is used.
                    var skuMasterDatas = (await _skuMasterDataRepository.Find(m => m.Sku == model.Sku
                                                            && m.Enabled == Enabled.Enabled)
                                                            .ToListAsync()).ToList();
                    if (skuMasterDatas.Count == 0)
                    {
                        return ResultModel.Failed($"未找到物料主档配置");
                    }
                    skuMasterData = skuMasterDatas.FirstOrDefault();
                }
                //5.获取平库区的可用库存
                var inventoryAllocateModel = new InventoryAllocateModel()
                {
                    Sku = skuMasterData!.Sku,
                    AreaId = outPoints[0].AreaId//出库口的第一个区域
                };
                // Allocation is queried only in the first port's area, so inventory in other areas
                // reachable from the same group is not considered.
                var inventoryList = (await _repositoryInventory.AllocateQuery(inventoryAllocateModel)).ToList();
                if (inventoryList.Count == 0)
                {
                    return ResultModel.Failed(outPoints[0].AreaName + "没有当前物料的可用库存");
                }
                // The sufficiency check sums ExAvailableQty across all rows, while the loop below
                // allocates Qty minus QtyAllocated per row; the two figures are read from
                // different fields.
                var totalAvailable = inventoryList.Sum(t => t.ExAvailableQty);
                // This becomes the running remainder. Each allocation in the loop subtracts from
                // it, and it reaching zero triggers the commit.
                decimal requestQuantity = model.Qty.ToInt();           
                if (totalAvailable < requestQuantity)
                {
                    return ResultModel.Failed($"当前物料库存不足");
                }

                //6.创建出库任务，根据一下的任务明细
                var diskeyNext = IdHelper.NextId().ToString();
                // The key concatenates the integer value of the OutStorage prefix with a freshly
                // generated id string. The same key is stored as the external key and as the
                // SourceOrder of every task.
                var shipmentModel = new ShipmentModel()
                {
                    ShipmentKey = OrderPrefix.OutStorage.ToInt() + diskeyNext, //前缀加号
                    WhseId = outPoints.FirstOrDefault()!.WhseId.ToInt(),
                    AreaId = outPoints.FirstOrDefault()!.AreaId,
                    PickStation = model.TargetPoint,
                    Sku = skuMasterData!.Sku,
                    SkuName = skuMasterData!.SkuName,
                    Qty = model.Qty.ToDecimal(),
                    ContainerType = model.ContainerType
                };
                // The header starts UnderReview and is switched to InProgress at the first
                // allocation. All its dates are stamped with the local current time.
                var shipmentEntity = new ShipmentEntity()
                {
                    WhseId = shipmentModel.WhseId,
                    AreaId = shipmentModel.AreaId,
                    ShipmentKey = shipmentModel.ShipmentKey,
                    ExternShipmentKey = shipmentModel.ShipmentKey,
                    ShipmentType = "99",
                    ShipmentStatus = ShipmentStatus.UnderReview,
                    Priority = 1,
                    StorerKey = "",
                    MakerName = "System",
                    OrderDate = DateTime.Now,
                    DeliveryDate = DateTime.Now,
                    PlaceOfLoading = shipmentModel.PickStation,
                    ClosedDate = DateTime.Now,
                    Enabled = Enabled.Enabled,
                    Executer = "WMS",
                    MessageBackupId = (long)0
                };

                // The header and the detail join the same unit of work as the tasks, so they are
                // committed together with them at the single Commit below.
                await _shipmentRepository.AddAsync(shipmentEntity,uow);
                //新增出库单详情
                var detail = new ShipmentDetailEntity
                {
                    ParentId = shipmentEntity.Id,
                    ShipmentKey = shipmentEntity.ShipmentKey,
                    ShipmentLine = 1,
                    ExternLine = "",
                    StorerKey = "",
                    Sku = shipmentModel.Sku,
                    SkuName = shipmentModel.SkuName,
                    AltSku = "",
                    OriginalQty = shipmentModel.Qty,
                    ShippedQty = 0,
                    AdjustedQty = 0,
                    QtypreAllocated = 0,
                    Qtyallocated = 0,
                    QtyPicked = 0,
                    Uom = "Uom",
                    ContainerType = shipmentModel.ContainerType,
                    ShipmentDetailStatus = ShipmentDetailStatus.UnderReview,
                    ActualShipdate = DateTime.Now,
                    UnitPrice = 0,
                    TaxTotalAmount = 0,
                    Lottable01 = DateTime.Now,
                    Lottable02 = DateTime.Now,
                    MessageDetailId = (long)0,
                    Enabled = Enabled.Enabled
                };
                // The single detail line (ShipmentLine 1) carries the whole requested quantity. It
                // is read after the header's AddAsync to take its Id, updated in place by every
                // allocation, and its Id becomes the ParentId of each picking entry.
                await _shipmentDetailRepository.AddAsync(detail, uow);
                //生成出库口的任务 
                for (var i = 0; i < inventoryList.Count; i++)
                {
                    // A picking key is generated for each inventory row, including rows that are
                    // later skipped, and is used only by that row's picking entry.
                    var groupkey = OrderPrefix.OutStorageFacility.ToInt() + IdHelper.NextId().ToString();
                    // The null-forgiving operator assumes each row's LocId resolves; a missing
                    // location throws and lands in the catch.
                    var location = (await _repositoryLocation.GetAsync(inventoryList[i].LocId))!;
                    //平库的上道口
                    var javi = (await _repositoryLocation.QueryAll(new LocationQueryModel()
                    {
                        Lane = location.Lane,
                        AreaId = location.AreaId
                    })).ToList();

                    // Ports for this slot are outbound-buffer or pick-up locations on the same
                    // lane and area, outside buffer areas. Unlike the group query, this lookup
                    // sets no Enabled filter.
                    var points2 = javi.Where(t => t.LocationType == LocationType.OutboundBuffer || t.LocationType == LocationType.PickUp).Where(t => t.ExAreaType != AreaType.Buffer).Select(t => new { t.Id, t.StationCode, t.LocationType }).ToList();
                    // Intersect compares the anonymous values on all three properties. That leaves
                    // ports that both serve the slot's lane and belong to the station's group; a
                    // row with no such port is passed over without any write.
                    var intersect = points2.Intersect(points).ToList();

                   
                    //判断出库口任务有无达到上限
                    if (intersect.Count > 0)
                    {
                        // Only output facilities in the slot's area, lane and zone whose status is
                        // NotWorking or Processing can run the pallet move.
                        var facilityList = (await _facilityRepository.QueryAll(new FacilityQueryModel()
                        {
                            AreaId = location.AreaId,
                            Lane = location.Lane,
                            FacilityType = FacilityType.Output,
                            ZoneId = location.ZoneId,
                            Enabled = Enabled.Enabled
                        })).Where(t => t.FacilityStatus == FacilityStatus.NotWorking || t.FacilityStatus == FacilityStatus.Processing)
                            .Select(t => new { t.Id, t.MultiTask }).ToList();
                        // With no eligible facility the row is skipped, and the next inventory row
                        // is tried.
                        if (facilityList.Count == 0)
                            continue;
                        var disFn = 0;
                        // The first facility under its limit wins, so the repository's order
                        // decides which one is used when several have capacity.
                        for (var j = 0; j < facilityList.Count; j++)
                        {
                            // Load is counted by DoDevice, which holds the facility Id converted
                            // to int, the same form in which disFn is stored on the tasks created
                            // below.
                            var tasks = (await _repository.Find(m => m.DoDevice == Convert.ToInt32(facilityList[j].Id) && m.Enabled == Enabled.Enabled).ToListAsync()).ToList();
                            var si = tasks.Where(t => t.LogisticsStatus == LogisticsStatus.NotStarted || t.LogisticsStatus == LogisticsStatus.InProgress ||
                                        t.LogisticsStatus == LogisticsStatus.Completed).ToList().Count;
                            // A facility with MultiTask 3 and three NotStarted, InProgress or
                            // Completed tasks counts as full, and the next one is checked.
                            if (si < facilityList[j].MultiTask.ToInt())
                            {
                                disFn = facilityList[j].Id.ToInt();
                                break;
                            }

                        }
                        // disFn stays 0 when every facility is at its limit, and the row is then
                        // skipped.
                        if (disFn == 0)
                            continue;
                        var existenceList = new List<ExistenceLoc>();
                        for (var t = 0; t < intersect.Count; t++)
                        {
                            // The method-level multiTask variable is reused here as the limit of
                            // each port and reset on every pass.
                            multiTask = 0;
                            var tasks = (await _repository.Find(m => m.LocTo == intersect[t].Id && m.Enabled == Enabled.Enabled).ToListAsync()).ToList();
                            var si = tasks.Where(t => t.LogisticsStatus == LogisticsStatus.NotStarted || t.LogisticsStatus == LogisticsStatus.InProgress ||
                                        t.LogisticsStatus == LogisticsStatus.Completed).Count();
                            //获取到出库口的总任务数
                            var locationFacility = (await _facilityRepository.Find(m => m.LocationId == (long)intersect[t].Id && m.Enabled == Enabled.Enabled).ToListAsync()).FirstOrDefault();
                            // A port without an enabled facility defaults to a limit of one active
                            // task.
                            if (locationFacility == null)
                                multiTask = 1;
                            else
                                multiTask = locationFacility.MultiTask;
                            // Ports under their limit are collected in intersect order, and only
                            // the first one is used as the pallet destination.
                            if (si < multiTask)
                            {
                                var ex1 = new ExistenceLoc()
                                {
                                    Id = intersect[t].Id,
                                    StationCode = intersect[t].StationCode,
                                    LocationType = intersect[t].LocationType
                                };
                                existenceList.Add(ex1);

                            }
                        }

                        // Unlike the skips above, this aborts the whole request. It returns before
                        // Commit even when earlier rows have already been allocated in this unit
                        // of work.
                        if (existenceList.Count == 0)
                        {
                            return ResultModel.Failed("各出库口任务数都已达上限");
                        }

                        // One group id ties together the pallet task and the optional shuttle task
                        // for this row.
                        var diskeyNextFn = IdHelper.NextId().ToString();
                        // The slot is loaded again by id and a null skips the row. The tasks take
                        // AreaId and PickOrder from this copy, while the TakeUpType change below
                        // is written through location.
                        var locationEntity = await _repositoryLocation.QueryById(inventoryList[i].LocId);
                        if (locationEntity == null)
                            continue;
                        // Priority is the slot's PickOrder plus one, so a slot with PickOrder 0
                        // gets priority 1, while the shuttle leg uses 0.
                        var logisticsTaskModelOne = new LogisticsTaskEntity()
                        {

                            AreaId = locationEntity.AreaId,
                            LogisticsDevice = LogisticsDevice.Pallet,//托盘占用算法
                            Lpn = inventoryList[i].Lpn,
                            ContainerType = inventoryList[i].ContainerType,
                            SourceOrder = shipmentModel.ShipmentKey,
                            LogisticsType = LogisticsType.MoveFull,//移入满托
                            Group = diskeyNextFn,
                            GroupPriority = 0,
                            Priority = locationEntity.PickOrder + 1,//出库排序值越小先出
                            DoDevice = disFn,//设备号为出库口号
                            LocFrom = inventoryList[i].LocId, //获取到最新的库位
                            LocTo = existenceList.FirstOrDefault()!.Id,//最近点位
                            RefTaskId = model.taskId,
                            Enabled = Enabled.Enabled,
                            LogisticsStatus = LogisticsStatus.NotStarted
                        };
                        await _repository.AddAsync(logisticsTaskModelOne,uow);


                        //生成出库口到叫料口的任务
                        if (existenceList.FirstOrDefault()!.Id != picklocationFirst.Id)
                        {
                            var logisticsTaskModelOneFn = new LogisticsTaskEntity()
                            {
                                AreaId = locationEntity.AreaId,
                                LogisticsDevice = LogisticsDevice.ShuttleCar,//穿梭车任务
                                Lpn = inventoryList[i].Lpn,
                                ContainerType = inventoryList[i].ContainerType,
                                SourceOrder = shipmentModel.ShipmentKey,
                                LogisticsType = LogisticsType.MoveFull,//移入满托
                                Group = diskeyNextFn,
                                GroupPriority = 0,
                                Priority = 0,//出库排序值越小先出
                                DoDevice = 0,//设备号为0时，任务不会派发给任何自动化
                                LocFrom = existenceList.FirstOrDefault()!.Id,//获取到最新的库位
                                LocTo = picklocationFirst.Id,//最近点位
                                RefTaskId = model.taskId,
                                Enabled = Enabled.Enabled,
                                LogisticsStatus = LogisticsStatus.NotStarted
                            };
                            await _repository.AddAsync(logisticsTaskModelOneFn,uow);
                        }

                        //判断是否单次出库 直接出完
                        var availableQty = inventoryList[i].Qty - inventoryList[i].QtyAllocated;
                        // availableQty is the row's unallocated remainder. For a request of 10
                        // against rows with 6 and 8 free, the first row takes this branch,
                        // allocates 6 and leaves 4; the second row takes the tail branch,
                        // allocates 4 and sets the remainder to 0.
                        if (requestQuantity > availableQty)
                        {

                            // In both branches the slot is marked OccupiedByDelivery, whatever
                            // share of its stock is taken.
                            location.TakeUpType = TakeUpType.OccupiedByDelivery;//出库优先 

                            await _repositoryLocation.UpdateAsync(location, uow);
                            // The whole free remainder of this row is reserved, so the row has
                            // nothing left for later requests.
                            inventoryList[i].QtyAllocated += availableQty;
                            await _repositoryInventory.UpdateAsync(inventoryList[i],uow);
                            //创建拣货任务
                            var pteckingOne = new PickingEntity()
                            {
                                WhseId = location.WhseId,
                                AreaId = location.AreaId,
                                ParentEntity = "",//PickingEntity
                                ParentId = detail.Id.ToLong(),//父类标识
                                PickingKey = groupkey, //前缀
                                Priority = 1,//优先级
                                Loc = inventoryList[i].LocId,//库位标识
                                Lot = inventoryList[i].Lot,//批号
                                Lpn = inventoryList[i].Lpn,//cnt条码
                                Sku = skuMasterData!.Sku,//物料标识
                                QtyPicking = availableQty,
                                QtyAllocated = 0,
                                QtyPicked = 0,
                                Enabled = Enabled.Enabled,
                                Remarks = "",
                                PickStation = picklocationFirst.Id,
                                Lottable01 = inventoryList[i].Lottable01,
                                Lottable02 = inventoryList[i].Lottable02,
                                Lottable03 = inventoryList[i].Lottable03,
                                Lottable04 = inventoryList[i].Lottable04,
                                Lottable05 = inventoryList[i].Lottable05,
                                Lottable06 = inventoryList[i].Lottable06,
                                Lottable07 = inventoryList[i].Lottable07,
                                Lottable08 = inventoryList[i].Lottable08,
                                Lottable09 = inventoryList[i].Lottable09,
                                Lottable10 = inventoryList[i].Lottable10,
                            };
                            // The picking entry records the quantity taken from this row, links to
                            // the detail line and points at the calling station.
                            await _pickingRepository.AddAsync(pteckingOne,uow);

                            //更新数据
                            detail.Qtyallocated += availableQty;
                            detail.ShipmentDetailStatus = ShipmentDetailStatus.InProgress;
                            await _shipmentDetailRepository.UpdateAsync(detail,uow);//修改分配数量

                            shipmentEntity.ShipmentStatus = ShipmentStatus.InProgress;
                            await _shipmentRepository.UpdateAsync(shipmentEntity,uow);
                            // The remainder carries over to the next inventory row that passes the
                            // port and facility checks.
                            requestQuantity -= availableQty;
                            // Commit is deferred until the whole quantity is covered.
                        }
                        else if (requestQuantity <= availableQty)//尾占用
                        {
                           
                            // The else-if condition is the complement of the one above, so every
                            // row that gets this far falls into exactly one branch.
                            location.TakeUpType = TakeUpType.OccupiedByDelivery;//出库优先 

                            await _repositoryLocation.UpdateAsync(location, uow);
                            // Only the outstanding quantity is reserved, and the rest of the row
                            // stays free.
                            inventoryList[i].QtyAllocated += requestQuantity;
                            await _repositoryInventory.UpdateAsync(inventoryList[i],uow);
                            //创建拣货任务
                            var pteckingOne = new PickingEntity()
                            {
                                WhseId = location.WhseId,
                                AreaId = location.AreaId,
                                ParentEntity = "",//PickingEntity
                                ParentId = detail.Id.ToLong(),//父类标识
                                PickingKey = groupkey, //前缀
                                Priority = 1,//优先级
                                Loc = inventoryList[i].LocId,//库位标识
                                Lot = inventoryList[i].Lot,//批号
                                Lpn = inventoryList[i].Lpn,//cnt条码
                                Sku = skuMasterData!.Sku,//物料标识
                                QtyPicking = requestQuantity,
                                QtyAllocated = 0,
                                QtyPicked = 0,
                                Enabled = Enabled.Enabled,
                                Remarks = "",
                                PickStation = picklocationFirst.Id,
                                Lottable01 = inventoryList[i].Lottable01,
                                Lottable02 = inventoryList[i].Lottable02,
                                Lottable03 = inventoryList[i].Lottable03,
                                Lottable04 = inventoryList[i].Lottable04,
                                Lottable05 = inventoryList[i].Lottable05,
                                Lottable06 = inventoryList[i].Lottable06,
                                Lottable07 = inventoryList[i].Lottable07,
                                Lottable08 = inventoryList[i].Lottable08,
                                Lottable09 = inventoryList[i].Lottable09,
                                Lottable10 = inventoryList[i].Lottable10,
                            };
                            await _pickingRepository.AddAsync(pteckingOne,uow);
                            //更新数据
                            detail.Qtyallocated += requestQuantity;
                            detail.ShipmentDetailStatus = ShipmentDetailStatus.InProgress;
                            await _shipmentDetailRepository.UpdateAsync(detail,uow);//修改分配数量

                            shipmentEntity.ShipmentStatus = ShipmentStatus.InProgress;
                            await _shipmentRepository.UpdateAsync(shipmentEntity,uow);
                            // Setting the remainder to zero makes the check below commit and stop
                            // the loop.
                            requestQuantity =0;
                        }

                        if (requestQuantity == 0)
                        {
                            // This is the only Commit in the method. The break leaves the
                            // remaining inventory rows untouched.
                            uow.Commit();
                            break;
                        }
                    }


                }
                // Inventory ran out of usable rows before the quantity was covered; nothing has
                // been committed.
                if (requestQuantity != 0)
                {
                    // Unlike the other failures, this result carries no message text.
                    return ResultModel.Failed(null);
                }

            }
            catch (Exception ex)
            {
                // The message appends the exception's full string form, which includes its type,
                // message and stack trace.
                return ResultModel.Failed($"自动化设备任务申请接口执行异常：{ex}");
            }
            // Normally reached after the loop has committed and broken out with the remainder at
            // zero.
            return ResultModel.Success();
        }
    }
}
