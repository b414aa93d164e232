/*
 * Builds the chain of outbound logistics tasks that moves one inventory container along a planned
 * route, and lists the outbound ports linked to a storage location's lane. ShipmentLogisticsTask
 * walks the route segment by segment. For each segment it resolves the start and end location
 * entities, picks a handling device (conveyor, AGV, stacker or manual), and adds at most one task
 * per device and start/end pair to the repository. The caller's task list is both read for
 * de-duplication and appended to. The unit of work is committed and disposed here only when the
 * method created it itself.
 */
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    /// <summary>
    /// 出库业务
    /// </summary>
    public partial class ShipmentService : IShipmentService
    {
        /// <summary>
        /// 作出库移动
        /// </summary>
        /// <param name="model">必须属性:库存ID、物流路线、库存站台、集合站台、分拣站台</param>
        /// <param name="uow">事务对象</param>
        /// <returns></returns>
        public async Task<IResultModel> ShipmentLogisticsTask(
            ViewModels.ShipmentLogisticsTaskModel model,
            List<LogisticsTaskWay> _logisticsTaskWays = null,
            IUnitOfWork uow = null)
        {
            // The list belongs to the caller and is appended to below, so tasks created by earlier
            // calls for the same shipment are seen by the duplicate checks in this call.
            if (_logisticsTaskWays == null)

                _logisticsTaskWays = new List<LogisticsTaskWay>();

            // Every task created in this call is stamped with this one group label.
            string group = string.Empty;

            // Overall success flag; after the first failed insert, later AddAsync calls are
            // skipped through the && short-circuit, and the method returns a failed result.
            bool result = true;

            //站点信息
            LocationEntity inventoryLocEntiy = null;

            // True means the caller owns the transaction; this method then never commits or
            // disposes it.
            bool hasTran = true;

            if (uow == null)
            {
                //开始事务
                uow = _dbContext.NewUnitOfWork();
                // From here on this method owns the unit of work: it commits only on full success
                // and always disposes in the finally block, even on the early Failed returns
                // below.
                hasTran = false;
            }

            try
            {

                // Input checks return before any task is written, so a rejected request leaves the
                // repository untouched.
                if (model == null)
                {
                    return ResultModel.Failed("出库调度任务创建执行异常=>请求实体为空");
                }

                if (!model.LogisticsTaskPaths.Any())
                {
                    return ResultModel.Failed("出库调度任务创建执行异常=>出库物流路线为空");
                }

                if (model.ShipmentEntity == null)
                {
                    return ResultModel.Failed("出库调度任务创建执行异常=>出库单实体为空");
                }

                if (model.InventoryEntity == null)
                {
                    return ResultModel.Failed("出库调度任务创建执行异常=>待出库库存实体为空");
                }

                //单据内的原任务数据组的最大优先权
                int groupPriority = _logisticsTaskWays.Max(t => t.GroupPriority).GetValueOrDefault();

                //同一批次生成的一组任务，必须确保GroupLabel是一样的
                if (model.Group.IsNull())
                    group = IdHelper.NextId().ToString();
                else
                {
                    // A caller-supplied group lets several calls (for example one per inventory
                    // item) share one group label; otherwise a fresh id is generated. The
                    // groupPriority above is 0 when the task list is empty, because Max over
                    // nullable values yields null there.
                    group = model.Group;
                }

                // The index i also lowers GroupPriority for later segments, so route order is kept
                // in the priority values.
                for (int i = 0; i < model.LogisticsTaskPaths.Count; i++)
                {
                    var node = model.LogisticsTaskPaths[i];//路线
                    var start = model.LogisticsTaskPaths[i].StartStation;//路线上的站点
                    // End is the next station on the route; the StationEndStation branch may
                    // overwrite its type and code.
                    var end = model.LogisticsTaskPaths[i].EndStation;//路线下一段的站点

                    // Default device, kept when no facility data is found or the branch below does
                    // not replace it.
                    SysaTro.Module.Wms.Domain.EnumCommon.LogisticsDevice logisticsDevice = Domain.EnumCommon.LogisticsDevice.输送机;

                    LocationEntity startStationEntity;
                    LocationEntity endStationEntity;

                    // StationEndStation segments start from storage: the source is the out port
                    // and the target is the pick or collection station, both taken from the
                    // request rather than looked up from the route.
                    if (node.NodeType == Domain.EnumCommon.NodeType.StationEndStation)

                    {
                        // The out-port and pick-station entities are required only for this kind
                        // of segment, so they are checked here and not with the other inputs.
                        if (model.OutPortLoctationEntity == null)
                        {
                            return ResultModel.Failed("出库调度任务创建执行异常=>出库口实体为空");
                        }

                        if (model.PickStationLoctationEntity == null)
                        {
                            return ResultModel.Failed("出库调度任务创建执行异常=>拣货站点实体为空");
                        }
                        //库存站台
                        inventoryLocEntiy = await _locationRepository.GetAsync(model.InventoryEntity.LocId);

                        // The inventory location's area and lane are used below to find the
                        // unloading facility, and its Id becomes LocFrom for AGV and stacker
                        // tasks.
                        if (inventoryLocEntiy == null)
                        {
                            return ResultModel.Failed($"出库调度任务创建执行异常=>库存站点代码【{model.InventoryEntity.ExLocationCode}】，站点类型【{Domain.EnumCommon.StationType.拣选站台.ToDescription()}】找不到有效的站点数据");
                        }

                        //对于出库流程 源头统一为出库口最初=>缓存输送机=>AGV/堆垛机
                        startStationEntity = model.OutPortLoctationEntity;
                        if (startStationEntity == null)
                        {
                            return ResultModel.Failed($"出库调度任务创建执行异常=>站点代码【{start.StationCode}】，站点类型【{start.StationType.ToDescription()}】找不到有效的站点数据");
                        }

                        // EndStationEntity is the target location for every task created for this
                        // segment.
                        endStationEntity = model.PickStationLoctationEntity;
                        if (endStationEntity == null)
                        {
                            return ResultModel.Failed($"出库调度任务创建执行异常=>站点代码【{end.StationCode}】，站点类型【{end.StationType.ToDescription()}】找不到有效的站点数据");
                        }

                        //获取库位所在巷道的下架设备
                        IResultModel<List<Domain.Facility.FacilityEntity>> takeoutFacilityResult = await _utils.GetFacility(inventoryLocEntiy.AreaId, inventoryLocEntiy.Lane);
                        // A failed facility lookup aborts the whole call with the shipment key in
                        // the message.
                        if (!takeoutFacilityResult.Successful)
                        {
                            result = false;
                            return ResultModel.Failed($"查找下架设备信息异常=>出库单号【{model.ShipmentEntity.ShipmentKey}】,{takeoutFacilityResult.Msg}");
                        }
                        else
                        {
                            // Only the first facility returned is used. The mapping is: conveyor
                            // facility → AGV device, stacker → stacker, manual → manual, anything
                            // else → conveyor. When Data is null, the conveyor default stays.
                            if (takeoutFacilityResult.Data != null)
                            {
                                logisticsDevice = takeoutFacilityResult.Data[0].FacilityType switch
                                {
                                    SysaTro.Module.Wms.Domain.EnumCommon.FacilityType.输送机 => Domain.EnumCommon.LogisticsDevice.AGV搬运设备,
                                    SysaTro.Module.Wms.Domain.EnumCommon.FacilityType.堆垛机 => Domain.EnumCommon.LogisticsDevice.堆垛机,
                                    SysaTro.Module.Wms.Domain.EnumCommon.FacilityType.人工 => Domain.EnumCommon.LogisticsDevice.人工,
                                    _ => Domain.EnumCommon.LogisticsDevice.输送机,
                                };
                            }
                        }

                        // For AGV and manual handling, the move starts directly at the inventory
                        // location instead of at the out port; for a stacker, the out port stays
                        // the start and the stacker task below goes from storage to the out port.
                        switch (logisticsDevice)
                        {
                            case Domain.EnumCommon.LogisticsDevice.AGV搬运设备:
                            case Domain.EnumCommon.LogisticsDevice.人工:
                                startStationEntity = inventoryLocEntiy;
                                break;
                            default:
                                break;
                        }
                        #region 设置物流路线的始末

                        //设置物流路线的第一段

                        if (start == null)
                            start = new Infrastructure.PathStation()
                            {
                                StationType = SysaTro.Module.Wms.Domain.EnumCommon.StationType.拣选站台,
                                StationCode = model.OutPortLoctationEntity.LocationCode,
                                Next = true
                            };

                        //设置物流路线的最后一段
                        if (model.PickStationLoctationEntity != null)
                        {
                            // Any end type other than pick station is forced to collection
                            // station. A pick station takes the pick location's LocationCode; a
                            // collection station takes its StationCode. This changes only the path
                            // station; endStationEntity was resolved earlier and stays as it is.
                            end.StationType = (end.StationType == Domain.EnumCommon.StationType.拣选站台) ? SysaTro.Module.Wms.Domain.EnumCommon.StationType.拣选站台 : Domain.EnumCommon.StationType.集合站台;
                            end.StationCode = end.StationType == SysaTro.Module.Wms.Domain.EnumCommon.StationType.拣选站台 ? model.PickStationLoctationEntity.LocationCode : model.PickStationLoctationEntity.StationCode;
                            // Next = false marks this end station as the last stop of the route.
                            end.Next = false;
                        }

                        #endregion
                    }
                    else

                    {
                        // For other node types, both endpoints come from the route resolver, and
                        // either being null fails the call.
                        var result1 = await _pathRoute.GetStationEntity(node);

                        startStationEntity = result1.Item1;
                        endStationEntity = result1.Item2;
                        if (startStationEntity == null)
                            return ResultModel.Failed($"出库调度任务创建执行异常=>站点代码【{start.StationCode}】，站点类型【{start.StationType.ToDescription()}】找不到有效的站点数据");
                        if (endStationEntity == null)
                            return ResultModel.Failed($"出库调度任务创建执行异常=>站点代码【{end.StationCode}】，站点类型【{end.StationType.ToDescription()}】找不到有效的站点数据");

                        //自动下架设备

                        var logisticsDevice2 = await _utils.GetLogisticsDeviceOut(startStationEntity.Id);
                        // The device comes from the start station's outbound device setting, not
                        // from the lane facility used above.
                        logisticsDevice = logisticsDevice2;
                    }




                    #region 创建物流任务单
                    // Segments whose start is flagged Next = false produce no task. A start
                    // created above because the route had none has Next = true, so it is always
                    // processed.
                    if (!start.Next)

                    {
                        continue;
                    }
                    // Every branch of this switch yields the same outbound logistics type,
                    // whatever the source order type.
                    var logisticsType = (model.SourceOrderType switch
                    {

                        Domain.EnumCommon.SourceOrderType.入库单 => Domain.EnumCommon.LogisticsType.出库单物流,
                        Domain.EnumCommon.SourceOrderType.出库单 => Domain.EnumCommon.LogisticsType.出库单物流,
                        _ => Domain.EnumCommon.LogisticsType.出库单物流,
                    });


                    //出库业务 出库口=》	AGV/缓存输送机=》	堆跺机
                    //PickStationLoctationEntity是拣选站台”或“集合站台”



                    //入口输送机
                    if (logisticsDevice == Domain.EnumCommon.LogisticsDevice.输送机)
                    {       //一条路线节点中的同一个库存批次 执行一次
                        // A conveyor task is skipped when one already exists in the list with the
                        // same from, to and receipt lot, so several containers of one lot share a
                        // single conveyor move per segment.
                        if (!_logisticsTaskWays.Exists(m => m.LogisticsDevice == Domain.EnumCommon.LogisticsDevice.输送机 && m.From == startStationEntity.Id && m.To == endStationEntity.Id && m.ReceiptLot == model.InventoryEntity.ReceiptLot))
                        {
                            //相同物流设备的任车的 起点终点节点都相同
                            //agv 用户人工拣货任务
                            LogisticsTaskAddModel requestModel = new LogisticsTaskAddModel
                            {
                                WhseId = startStationEntity.WhseId,
                                AreaId = startStationEntity.AreaId,
                                LogisticsDevice = Domain.EnumCommon.LogisticsDevice.输送机,
                                Lpn = model.InventoryEntity.Lpn,
                                ContainerType = model.InventoryEntity.ContainerType,
                                SourceOrder = model.ShipmentEntity.ShipmentKey,
                                ReceiptLot = model.InventoryEntity.ReceiptLot,
                                LogisticsType = node.NodeType == Domain.EnumCommon.NodeType.StationEndStation ? logisticsType : Domain.EnumCommon.LogisticsType.站点至站点物流,
                                Group = group,
                                //！！！同一批次生成的一组任务，必须确保Priority是一样的，否则下发会出现问题    因为是根据 优先级进行排序的
                                GroupPriority = 0,
                                Priority = startStationEntity.PickOrder,
                                DoDevice = 0,
                                LocFrom = startStationEntity.Id,

                                LocTo = endStationEntity.Id,

                                StartTime = DateTimeHelper.DefaultTime,
                                FinishTime = DateTimeHelper.DefaultTime,
                                LogisticsStatus = Domain.EnumCommon.LogisticsStatus.创建,
                                Enabled = Domain.EnumCommon.Enabled.启用,

                                Udf01 = model.Udf01,
                                Udf02 = model.Udf02,
                                Udf03 = model.Udf03,

                            };
                            // This overrides the 0 set in the initializer. Example: with an
                            // existing maximum group priority of 0, segment i = 0 gets 100 and i =
                            // 2 gets 98; with an existing maximum of 5, i = 1 gets 94.
                            requestModel.GroupPriority = 100 - (groupPriority + i);
                            var data = _mapper.Map<LogisticsTaskEntity>(requestModel);

                            // The insert joins the given unit of work, so it becomes durable only
                            // when that unit of work is committed.
                            result = result && await _logisticsTaskRepository.AddAsync(data, uow);

                            var newLogisticsTask = _mapper.Map<LogisticsTaskWay>(data);

                            // Recording the mapped task makes later segments and later calls treat
                            // this move as already created.
                            _logisticsTaskWays.Add(newLogisticsTask);
                        }
                    }
                    else if (logisticsDevice == Domain.EnumCommon.LogisticsDevice.AGV搬运设备)
                    {
                        //一条路线节点中的同一个库存批次 执行一次
                        if (!_logisticsTaskWays.Exists(m => m.LogisticsDevice == Domain.EnumCommon.LogisticsDevice.AGV搬运设备 && m.From == startStationEntity.Id && m.To == endStationEntity.Id && m.ReceiptLot == model.InventoryEntity.ReceiptLot))
                        {
                            //相同物流设备的任车的 起点终点节点都相同
                            //agv 用户人工拣货任务
                            LogisticsTaskAddModel requestModel = new LogisticsTaskAddModel
                            {
                                WhseId = startStationEntity.WhseId,
                                AreaId = startStationEntity.AreaId,
                                LogisticsDevice = SysaTro.Module.Wms.Domain.EnumCommon.LogisticsDevice.AGV搬运设备,
                                Lpn = model.InventoryEntity.Lpn,
                                ContainerType = model.InventoryEntity.ContainerType,
                                SourceOrder = model.ShipmentEntity.ShipmentKey,
                                ReceiptLot = model.InventoryEntity.ReceiptLot,
                                LogisticsType = node.NodeType == Domain.EnumCommon.NodeType.StationEndStation ? logisticsType : Domain.EnumCommon.LogisticsType.站点至站点物流,
                                Group = group,
                                //！！！同一批次生成的一组任务，必须确保Priority是一样的，否则下发会出现问题    因为是根据 优先级进行排序的
                                GroupPriority = 0,
                                Priority = startStationEntity.PickOrder,
                                DoDevice = 0,
                                LocFrom = node.NodeType == Domain.EnumCommon.NodeType.StationEndStation ? inventoryLocEntiy.Id : startStationEntity.Id,

                                LocTo = endStationEntity.Id,

                                StartTime = DateTimeHelper.DefaultTime,
                                FinishTime = DateTimeHelper.DefaultTime,
                                LogisticsStatus = Domain.EnumCommon.LogisticsStatus.创建,
                                Enabled = Domain.EnumCommon.Enabled.启用,

                                Udf01 = model.Udf01,
                                Udf02 = model.Udf02,
                                Udf03 = model.Udf03,

                            };

                            // Same priority rule as the conveyor branch: 100 minus (existing
                            // maximum + segment index).
                            requestModel.GroupPriority = 100 - (groupPriority + i);
                            var data = _mapper.Map<LogisticsTaskEntity>(requestModel);

                            result = result && await _logisticsTaskRepository.AddAsync(data, uow);

                            var newLogisticsTask = _mapper.Map<LogisticsTaskWay>(data);

                            // The AGV duplicate check also keys on receipt lot; for
                            // StationEndStation, LocFrom is the inventory location.
                            _logisticsTaskWays.Add(newLogisticsTask);
                        }
                    }
                    else if (logisticsDevice == Domain.EnumCommon.LogisticsDevice.堆垛机)
                    {
                        // Stacker duplicates are checked without the receipt lot: a
                        // storage-to-out-port move, or a station-to-station move, that already
                        // exists skips the whole segment, including the follow-up task below.
                        if (node.NodeType == Domain.EnumCommon.NodeType.StationEndStation)
                        {
                            if (_logisticsTaskWays.Exists(m => m.LogisticsDevice == Domain.EnumCommon.LogisticsDevice.堆垛机 && m.From == inventoryLocEntiy.Id && m.To == startStationEntity.Id))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (_logisticsTaskWays.Exists(m => m.LogisticsDevice == Domain.EnumCommon.LogisticsDevice.堆垛机 && m.From == startStationEntity.Id && m.To == endStationEntity.Id))
                            {
                                continue;
                            }
                        }

                        //立库给堆垛机提供搬运

                        //获取初始站        对于出库流程 源头统一为出库口最初=>提前下发到缓存输送机
                        var getAsrsFacilityResult = await _utils.GetAsrsFacility(startStationEntity);
                        // The stacker that does the move is looked up from the start station; if
                        // none is available, the call fails with the segment's station codes.
                        if (!getAsrsFacilityResult.Successful)
                        {
                            return ResultModel.Failed($"出库调度任务创建执行异常=>物流路线：站点代码【{start.StationCode}】->站点代码【{end.StationCode}】找不到可用设备{getAsrsFacilityResult.Msg}");
                        }
                        // For StationEndStation, this task carries the container from the
                        // inventory location to the out port; the follow-up task below carries it
                        // on from the out port to the end station.
                        LogisticsTaskAddModel requestModel = new LogisticsTaskAddModel
                        {
                            WhseId = startStationEntity.WhseId,
                            AreaId = startStationEntity.AreaId,
                            LogisticsDevice = SysaTro.Module.Wms.Domain.EnumCommon.LogisticsDevice.堆垛机,
                            LogisticsType = node.NodeType == Domain.EnumCommon.NodeType.StationEndStation ? logisticsType : Domain.EnumCommon.LogisticsType.站点至站点物流,
                            Lpn = model.InventoryEntity.Lpn,
                            ContainerType = model.InventoryEntity.ContainerType,
                            SourceOrder = model.ShipmentEntity.ShipmentKey,
                            ReceiptLot = model.InventoryEntity.ReceiptLot,

                            DoDevice = getAsrsFacilityResult.Data.FirstOrDefault().Id.ToInt(),

                            LocFrom = node.NodeType == Domain.EnumCommon.NodeType.StationEndStation ? inventoryLocEntiy.Id : startStationEntity.Id,

                            LocTo = node.NodeType == Domain.EnumCommon.NodeType.StationEndStation ? startStationEntity.Id : endStationEntity.Id,

                            Group = group,
                            //！！！同一批次生成的一组任务，必须确保Priority是一样的，否则下发会出现问题    因为是根据 优先级进行排序的
                            Priority = startStationEntity.PickOrder,

                            StartTime = DateTimeHelper.DefaultTime,
                            FinishTime = DateTimeHelper.DefaultTime,
                            LogisticsStatus = Domain.EnumCommon.LogisticsStatus.创建,
                            Enabled = Domain.EnumCommon.Enabled.启用,

                            Udf01 = model.Udf01,
                            Udf02 = model.Udf02,
                            Udf03 = model.Udf03,

                        };

                        // GroupPriority is set after construction, as in the other branches, so
                        // the follow-up task that reuses requestModel inherits the same value.
                        requestModel.GroupPriority = 100 - (groupPriority + i);
                        var data = _mapper.Map<LogisticsTaskEntity>(requestModel);

                        // A failed insert leaves result false; the loop keeps running but adds no
                        // more tasks.
                        result = result && await _logisticsTaskRepository.AddAsync(data, uow);
                        var newLogisticsTask = _mapper.Map<LogisticsTaskWay>(data);
                        _logisticsTaskWays.Add(newLogisticsTask);

                        //二次靠幕
                        if (node.NodeType == Domain.EnumCommon.NodeType.StationEndStation)
                        {
                            // Follow-up leg for storage segments: the out port's outbound device
                            // decides how the container travels to the pick or collection station.
                            if (endStationEntity != null)
                            {
                                //出库下架设备判断
                                var _logisticsDevice = await _utils.GetLogisticsDeviceOut(startStationEntity.Id);
                                logisticsDevice = _logisticsDevice;
                                // With manual handling the follow-up leg is left to operators, so
                                // no task is written and the loop moves to the next segment.
                                if (logisticsDevice == Domain.EnumCommon.LogisticsDevice.人工)
                                {
                                    //AGV 转人工==》表示无需AGV==》无需下发
                                    continue;
                                }
                                // The follow-up leg is de-duplicated by its device, from, to and
                                // receipt lot, like the conveyor and AGV branches.
                                if (!_logisticsTaskWays.Exists(m => m.LogisticsDevice == logisticsDevice && m.From == startStationEntity.Id && m.To == endStationEntity.Id && m.ReceiptLot == model.InventoryEntity.ReceiptLot))
                                {
                                    //相同物流设备的任车的 起点终点节点都相同
                                    requestModel.AreaId = startStationEntity.AreaId;
                                    // The same requestModel is reused, so group, priorities, Lpn,
                                    // lot and Udf fields carry over; only device, area, type,
                                    // DoDevice and endpoints are overwritten.
                                    requestModel.LogisticsDevice = logisticsDevice;
                                    //二次靠幕的目的地是拣货站台｜｜ 集合站台

                                    requestModel.LogisticsType = logisticsType;
                                    // DoDevice is reset to 0 because the stacker id set above does
                                    // not apply to this leg.
                                    requestModel.DoDevice = 0;
                                    requestModel.LocFrom = startStationEntity.Id;
                                    requestModel.LocTo = endStationEntity.Id;

                                    var data2 = _mapper.Map<LogisticsTaskEntity>(requestModel);

                                    result = result && await _logisticsTaskRepository.AddAsync(data2, uow);

                                    var newLogisticsTask2 = _mapper.Map<LogisticsTaskWay>(data2);
                                    // The follow-up task is recorded so a later container of the
                                    // same lot does not get a second copy.
                                    _logisticsTaskWays.Add(newLogisticsTask2);
                                }

                            }

                        }



                    }
                    else if (logisticsDevice == Domain.EnumCommon.LogisticsDevice.人工)
                    {
                        // Manual segments create no task at all.
                        continue;
                    }
                    else
                    {
                        // Any other device value stops the call with a failure naming the route
                        // start station.
                        return ResultModel.Failed($"出库调度任务创建执行异常=>路线站点【{start}】绑定定的上料方式不支持");
                    }
                    #endregion
                }

                // With a caller-owned transaction nothing is committed here; the caller decides
                // from the returned result.
                if (!hasTran)
                {
                    // When result is false, the unit of work is never committed, so the inserts it
                    // holds are not made durable.
                    if (result)//提交事务
                        uow.Commit();
                }
                return ResultModel.Result(result);


            }
            catch (Exception ex)
            {
                result = false;
                // Exceptions become a failed result carrying the full exception text.
                return ResultModel.Failed("出库调度任务创建执行异常=>" + ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    // Disposes only a unit of work this method created; a caller-supplied one
                    // stays open for the caller.
                    uow.Dispose();
                }
            }

        }



        /// <summary>
        /// 获取出库口列表
        /// </summary>
        /// <param name="inventoryLocId">库存储位Id</param>
        /// <returns></returns>
        public async Task<IResultModel<List<LocationEntity>>> GetStockOutPorts(long inventoryLocId)
        {
            // Holds the ports found; ports reached from more than one first-stage port are added
            // again each time.
            var outStationList = new List<LocationEntity>();

            var result = new ResultModel<List<LocationEntity>>();
            var inventoryLoc = await _locationRepository.GetAsync(inventoryLocId);
            // An unknown location id fails at once, without querying for ports.
            if (inventoryLoc == null)
            {
                return result.Failed($"找不到储位ID【{inventoryLocId}】有效储位");
            }

            // First stage: enabled locations matching the inventory location's area and lane.
            var stockoutStationList = await _locationRepository.QueryAll(new LocationQueryModel
            {
                AreaId = inventoryLoc.AreaId,
                Lane = inventoryLoc.Lane,
                Enabled = Domain.EnumCommon.Enabled.启用
            });
            // Only out staging ports and cache conveyors outside the inbound area count as lane
            // outbound ports.
            var stockoutStationLists = stockoutStationList.Where(t => (t.LocationType == Domain.EnumCommon.LocationType.出库暂存口 || t.LocationType == Domain.EnumCommon.LocationType.缓存输送机) && t.AreaType != Domain.EnumCommon.AreaType.入库区).ToList();
            if (stockoutStationLists.Count == 0)
            {
                // No lane port at all is reported as a configuration failure.
                return result.Failed($"库存所在巷道【{inventoryLoc.Lane}】没有配置立库出库口");
            }
            foreach (var item in stockoutStationLists)
            {
                // Second stage: for each lane port, enabled locations sharing its Layer and Group.
                var _outStationList = await _locationRepository.QueryAll(new LocationQueryModel
                {
                    Layer = item.Layer,
                    Group = item.Group,
                    Enabled = Domain.EnumCommon.Enabled.启用
                });
                // The same two location types are kept, but this time only those inside the
                // inbound area.
                var _outStationLists = _outStationList.Where(t => (t.LocationType == Domain.EnumCommon.LocationType.出库暂存口 || t.LocationType == Domain.EnumCommon.LocationType.缓存输送机) && t.AreaType == Domain.EnumCommon.AreaType.入库区).ToList();
                if (_outStationLists.Count == 0)
                {
                    // A lane port with no matching counterpart is skipped rather than failing the
                    // call.
                    continue;
                }
                outStationList.AddRange(_outStationLists);
            }

            // Success is returned even when every lane port was skipped, in which case the list is
            // empty.
            return result.Success(outStationList, "success");


        }


    }
}
