/*
 * Sends pending stacker (storage crane) tasks to the WCS, the system that drives the cranes, and
 * records the outcome in the warehouse tables. STDIssueStackerTask loads every enabled stacker
 * task still in CreateOrder state, oldest first, and handles them in three passes: moves,
 * outbound-to-middle-station, and inbound-from-middle-station. A task is marked Issued only when
 * the result from HG_IssueStackerToWCS has Sta equal to "E". Outbound passes also reserve the
 * source and target locations and may first queue a relocation task for a blocking pallet.
 * IssueStackerToWCS is a separate path that builds the WCS request itself, posts it as JSON over
 * HTTP and normalises the reply.
 */
using AutoMapper;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Area.Models;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Warehouse;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 任务表-应用服务
    /// </summary>
    public partial class LogisticsTaskService
    {

        /// <summary>
        /// 下发堆垛机任务：移库、出库到中间站、中间站入库
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> STDIssueStackerTask()
        {
            // Any exception in the three passes ends the run through the catch below; work done
            // for earlier tasks is not undone by this method.
            try
            {
                // Selects only tasks that have not yet been sent, are enabled and are meant for a
                // stacker.
                var model = new LogisticsTaskQueryModel()
                {
                    LogisticsStatus = LogisticsStatus.CreateOrder,
                    Enabled = Enabled.Enable,
                    LogisticsDevice = LogisticsDevice.Stacker,
                };

                IList<LogisticsTaskEntity> logistcsTaskList = await _repository.QueryAll(model);
                // Sorting by CreatedTime gives first-come-first-served order; later filters and
                // GroupBy keep this order within each list.
                List<LogisticsTaskEntity> taskList = logistcsTaskList.OrderBy(it => it.CreatedTime).ToList();
                // Move tasks are copied into their own list, so removing entries from taskList
                // below does not change which moves get issued.
                List<LogisticsTaskEntity> moveTask = taskList.FindAll(it => it.LogisticsType == LogisticsType.StackerMove);
                if (moveTask.Count > 0)
                {
                    // A crane with a pending move gets no out or in task this run. For example,
                    // with A (move, device 1), B (out, device 1) and C (in, device 2), only C is
                    // left in taskList. A itself is also removed but is still issued from
                    // moveTask.
                    foreach (var item in moveTask)
                    {
                        int vice = item.DoDevice;
                        taskList.RemoveAll(name =>
                        {
                            if (name.DoDevice == vice)
                            {
                                return true;
                            }

                            return false;
                        }
                        );
                    }

                    for (int i = 0; i < moveTask.Count; i++)
                    {
                        LogisticsTaskEntity modelTask = moveTask[i];

                        // Moves and inbound tasks are skipped when the crane is missing, disabled,
                        // faulted or has any of the three BanRun states. The outbound pass uses a
                        // stricter rule.
                        FacilityEntity facility = await _facilityRepository.GetAsync(modelTask.DoDevice);
                        if (facility == null || facility.Enabled == Enabled.Disable || facility.FacilityStatus == FacilityStatus.BanRunIn || facility.FacilityStatus == FacilityStatus.BanRunOut || facility.FacilityStatus == FacilityStatus.BanRunInOut || facility.FacilityStatus == FacilityStatus.Fault)
                        {
                            continue;
                        }

                        // LocFrom and LocTo hold location ids. A task whose location cannot be
                        // found stays in CreateOrder and is tried again on a later run.
                        var start = await _repositoryLocation.GetAsync(modelTask.LocFrom);
                        var end = await _repositoryLocation.GetAsync(modelTask.LocTo);
                        if (start == null || end == null)
                        {
                            continue;
                        }
                        // Only the source location's Enabled flag is checked for moves; the
                        // target's flag is not read here.
                        if (start.Enabled == Enabled.Disable)
                        {
                            continue;
                        }

                        // Moves go from location code to location code and pass the task's
                        // DoDevice as the device argument.
                        WcsResult wcsResult = HG_IssueStackerToWCS(modelTask, start.LocationCode, end.LocationCode, modelTask.DoDevice.ToString(), TaskType.Mvoe);
                        if (wcsResult.Sta == "E")
                        {
                            // This update has no unit of work, so each move is saved on its own.
                            modelTask.LogisticsStatus = LogisticsStatus.Issued;
                            await _repository.UpdateAsync(modelTask);
                        }
                    }
                }

                // Only tasks that survived the move filter reach this pass, so outbound tasks
                // never run on a crane that has a pending move.
                List<LogisticsTaskEntity> outTaskList = taskList.FindAll(t => t.LogisticsType == LogisticsType.StoreMiddleOut);
                if (outTaskList.Count > 0)
                {
                    // Grouping by LocTo gathers outbound tasks bound for the same middle station.
                    // Groups keep the order in which their first task appears.
                    List<StoreInfo> groupOutTaskList = outTaskList.GroupBy(x => x.LocTo).
                        Select(group => new StoreInfo { OutStation = group.Key, List = group.ToList() }).ToList();
                    // One unit of work is shared by every outbound task. Commit is called after
                    // each task's updates, so each issued task's reservations are saved as they
                    // happen.
                    using (var uow = _dbContext.NewUnitOfWork())
                    {
                        foreach (StoreInfo task in groupOutTaskList)
                        {
                            // This check is always true, because GroupBy never makes an empty
                            // group.
                            if (task.List.Count > 0)
                            {
                                for (int i = 0; i < task.List.Count; i++)
                                {
                                    LogisticsTaskEntity modelTask = task.List[i];

                                    FacilityEntity facility = await _facilityRepository.GetAsync(modelTask.DoDevice);
                                    // && binds tighter than ||, so a crane passes only when it
                                    // exists, is enabled and its status is None or Running.
                                    if (facility == null || facility.Enabled == Enabled.Disable || facility.FacilityStatus != FacilityStatus.None && facility.FacilityStatus != FacilityStatus.Running)
                                    {
                                        continue;

                                    }

                                    var start = await _repositoryLocation.GetAsync(modelTask.LocFrom);
                                    var end = await _repositoryLocation.GetAsync(modelTask.LocTo);
                                    if (start == null || end == null)
                                    {
                                        continue;
                                    }

                                    // Here the target station's Enabled flag is checked rather
                                    // than the source's, unlike the move and inbound passes.
                                    if (end.Enabled == Enabled.Disable)
                                    {
                                        continue;
                                    }

                                    // An Outside source may be blocked by the Inside slot that
                                    // shares its zone, type, group, column and layer. That slot is
                                    // looked up before the crane is sent.
                                    if (start.InsideOrOutside == InsideOrOutside.Outside)
                                    {

                                        LocationQueryModel locationQuery = new LocationQueryModel()
                                        {
                                            ZoneId = start.ZoneId,
                                            LocationType = start.LocationType,
                                            Group = start.Group,
                                            InsideOrOutside = InsideOrOutside.Inside,
                                            Column = start.Column,
                                            Layer = start.Layer
                                        };

                                        IList<LocationEntity> outPlace = await _repositoryLocation.QueryAll(locationQuery);
                                        LocationEntity outSide = outPlace.FirstOrDefault();

                                        // With no matching inside slot nothing can block the
                                        // crane, so the task is issued at once. The lane of the
                                        // source location is sent as the device argument.
                                        if (outSide == null)
                                        {
                                            WcsResult wcsResult = HG_IssueStackerToWCS(modelTask, start.LocationCode, end.StationCode, start.Lane.ToString(), TaskType.Out);
                                            if (wcsResult.Sta == "E")
                                            {
                                                // PreOccupy on both ends reserves them so that other
                                                // tasks do not pick them. The station's Lpn is set
                                                // from the task's container.
                                                start.TakeUpType = TakeUpType.PreOccupy;
                                                await _repositoryLocation.UpdateAsync(start, uow);
                                                end.TakeUpType = TakeUpType.PreOccupy;
                                                end.Lpn = modelTask.Lpn;
                                                await _repositoryLocation.UpdateAsync(end, uow);

                                                modelTask.LogisticsStatus = LogisticsStatus.Issued;
                                                await _repository.UpdateAsync(modelTask, uow);
                                                uow.Commit();
                                            }
                                        }
                                        else
                                        {
                                            // The inside slot holds a pallet and is already
                                            // claimed by another operation, so this task waits for
                                            // a later run.
                                            if (outSide.Lpn != "" && outSide.TakeUpType != TakeUpType.NotOccupied)
                                            {
                                                continue;
                                            }

                                            // An empty, unclaimed inside slot does not block the
                                            // crane, so the task is issued as in the
                                            // no-inside-slot case. A slot with an empty Lpn that
                                            // is not NotOccupied matches none of these branches,
                                            // and the task is left as it is.
                                            if (outSide.Lpn == "" && outSide.TakeUpType == TakeUpType.NotOccupied)
                                            {
                                                WcsResult wcsResult = HG_IssueStackerToWCS(modelTask, start.LocationCode, end.StationCode, start.Lane.ToString(), TaskType.Out);
                                                if (wcsResult.Sta == "E")
                                                {
                                                    start.TakeUpType = TakeUpType.PreOccupy;
                                                    await _repositoryLocation.UpdateAsync(start, uow);

                                                    end.TakeUpType = TakeUpType.PreOccupy;
                                                    end.Lpn = modelTask.Lpn;
                                                    await _repositoryLocation.UpdateAsync(end, uow);

                                                    modelTask.LogisticsStatus = LogisticsStatus.Issued;
                                                    await _repository.UpdateAsync(modelTask, uow);
                                                    uow.Commit();
                                                }
                                            }
                                            else if (outSide.Lpn != "" && outSide.TakeUpType == TakeUpType.NotOccupied)
                                            {
                                                InventoryQueryModel inventory = new InventoryQueryModel()
                                                {
                                                    LocId = outSide.Id
                                                };

                                                // Only the first inventory row on the blocking slot
                                                // is used, and only for its container type.
                                                IList<InventoryEntity> inventoryList = await _repositoryInventory.QueryAll(inventory);
                                                InventoryEntity inventoryFirst = inventoryList.FirstOrDefault();

                                                LocationQueryModel query = new LocationQueryModel()
                                                {
                                                    ZoneId = outSide.ZoneId,
                                                    Lane = outSide.Lane
                                                };

                                                // The free slot must be in the same zone and lane as
                                                // the blocking slot, so the same crane can reach it.
                                                // If none is found, nothing is written and the out
                                                // task waits.
                                                LocationEntity emptyPlace = _repositoryLocation.QueryEmptyLocation(query);
                                                if (emptyPlace == null)
                                                {
                                                    continue;
                                                }

                                                // The new move uses the out task's crane and a
                                                // SourceOrder made from the InnerMove prefix plus a
                                                // fresh id. On a later run it is handled by the move
                                                // pass and blocks this crane's other tasks until it
                                                // is issued.
                                                LogisticsTaskEntity taskModel = new LogisticsTaskEntity()
                                                {
                                                    WhseId = outSide.WhseId,
                                                    AreaId = outSide.AreaId,
                                                    LogisticsDevice = LogisticsDevice.Stacker,
                                                    Lpn = outSide.Lpn,
                                                    ContainerType = inventoryFirst.ContainerType,
                                                    SourceOrder = OrderPrefix.InnerMove.ToInt() + IdHelper.NextId().ToString(),
                                                    LogisticsType = LogisticsType.StackerMove,
                                                    Group = "1",
                                                    GroupPriority = 0,
                                                    Priority = 30,
                                                    DoDevice = modelTask.DoDevice,
                                                    LocFrom = outSide.Id,
                                                    LocTo = emptyPlace.Id,
                                                    LocMiddle = "",
                                                    LocEnd = "",
                                                    LogisticsStatus = LogisticsStatus.CreateOrder,
                                                    StartTime = DateTimeHelper.DefaultTime,
                                                    FinishTime = DateTimeHelper.DefaultTime,
                                                    Enabled = Enabled.Enable,
                                                };

                                                await _repository.AddAsync(taskModel, uow);

                                                // Both slots are marked StackerOccupy and the target
                                                // is given the pallet's Lpn ahead of the move, so
                                                // neither slot is chosen again before the move runs.
                                                outSide.TakeUpType = TakeUpType.StackerOccupy;
                                                await _repositoryLocation.UpdateAsync(outSide, uow);

                                                emptyPlace.Lpn = outSide.Lpn;
                                                emptyPlace.TakeUpType = TakeUpType.StackerOccupy;
                                                await _repositoryLocation.UpdateAsync(emptyPlace, uow);
                                                uow.Commit();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An Inside source has nothing in front of it. It is
                                        // issued only if the source is NotOccupied, which keeps a
                                        // slot already claimed by another task from being sent
                                        // twice.
                                        if (start.TakeUpType == TakeUpType.NotOccupied)
                                        {
                                            WcsResult wcsResult = HG_IssueStackerToWCS(modelTask, start.LocationCode, end.StationCode, start.Lane.ToString(), TaskType.Out);
                                            if (wcsResult.Sta == "E")
                                            {
                                                start.TakeUpType = TakeUpType.PreOccupy;
                                                await _repositoryLocation.UpdateAsync(start, uow);

                                                end.TakeUpType = TakeUpType.PreOccupy;
                                                // Unlike the Outside branches, the station's Lpn
                                                // comes from the source location, not from the task.
                                                end.Lpn = start.Lpn;
                                                await _repositoryLocation.UpdateAsync(end, uow);

                                                modelTask.LogisticsStatus = LogisticsStatus.Issued;
                                                await _repository.UpdateAsync(modelTask, uow);
                                                uow.Commit();
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // Inbound tasks go from a middle station into storage. Like moves, they are issued
                // without reserving locations and without a unit of work.
                List<LogisticsTaskEntity> inTaskList = taskList.FindAll(t => t.LogisticsType == LogisticsType.StoreMiddleIn);
                if (inTaskList.Count > 0)
                {
                    for (int i = 0; i < inTaskList.Count; i++)
                    {
                        LogisticsTaskEntity modelTask = inTaskList[i];

                        FacilityEntity facility = await _facilityRepository.GetAsync(modelTask.DoDevice);
                        if (facility == null || facility.Enabled == Enabled.Disable || facility.FacilityStatus == FacilityStatus.BanRunIn || facility.FacilityStatus == FacilityStatus.BanRunOut || facility.FacilityStatus == FacilityStatus.BanRunInOut || facility.FacilityStatus == FacilityStatus.Fault)
                        {
                            continue;
                        }

                        LocationEntity start = await _repositoryLocation.GetAsync(modelTask.LocFrom);
                        LocationEntity end = await _repositoryLocation.GetAsync(modelTask.LocTo);
                        if (start == null || end == null)
                        {
                            continue;
                        }

                        if (start.Enabled == Enabled.Disable)
                        {
                            continue;
                        }

                        // The source is addressed by its StationCode and the target by its
                        // LocationCode. The lane of the target location is passed as the device
                        // argument.
                        WcsResult wcsResult = HG_IssueStackerToWCS(modelTask,start.StationCode, end.LocationCode, end.Lane.ToString(), TaskType.In);
                        if (wcsResult.Sta == "E")
                        {
                            modelTask.LogisticsStatus = LogisticsStatus.Issued;
                            await _repository.UpdateAsync(modelTask);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the loop is returned as a failed result carrying the exception
                // text instead of being thrown to the caller.
                return ResultModel.Failed("堆垛机任务下发执行接口执行异常：" + ex?.ToString());
            }


            // Success only means the pass finished. Tasks that were skipped or whose Sta was not
            // "E" stay in CreateOrder for the next run.
            return ResultModel.Success();
        }

        /// <summary>
        /// 堆垛机任务下发    1.入库 2.出库 3.移库
        /// </summary>
        /// <returns></returns>
        public async Task<WcsResponseModel> IssueStackerToWCS(LogisticsTaskEntity taskModel, TaskState taskState, string startLocation, string endLocation, TaskType taskType)
        {
            // This default entity is replaced only when LocEnd is set. If the lookup then returns
            // null, endPoint is sent as an empty string.
            LocationEntity endStation = new LocationEntity();
            string url = "";
            // The endpoint URL is looked up per area under the fixed interface name. If that
            // fails, a code "0" response carrying the lookup message is returned and no request is
            // made.
            var interfaceCfgUrlResult = _utils.GetInterfaceConfigurationUrl("堆垛机任务下发", taskModel.AreaId);
            if (interfaceCfgUrlResult.Successful)
            {
                url = interfaceCfgUrlResult.Data;
            }
            else
            {
                return new WcsResponseModel() { code = "0", msg = interfaceCfgUrlResult.Msg };
            }

            // Both location arguments need at least six characters, or Substring throws. The first
            // six are read as three two-character parts, leading zeros are trimmed and the parts
            // are joined by dashes, so "010203" becomes "1-2-3".
            string startStation = startLocation.Substring(0, 2).TrimStart('0') + '-' + startLocation.Substring(2, 2).TrimStart('0') + '-' + startLocation.Substring(4, 2).TrimStart('0');
            string ToStation = endLocation.Substring(0, 2).TrimStart('0') + '-' + endLocation.Substring(2, 2).TrimStart('0') + '-' + endLocation.Substring(4, 2).TrimStart('0');

            // The crane record supplies channelCode from its Lane. A missing crane returns code
            // "0" with a message naming the DoDevice id.
            FacilityEntity facility = await _facilityRepository.GetAsync((taskModel.DoDevice).ToLong());
            if (facility == null)
            {
                return new WcsResponseModel() { code = "0", msg = $"执行设备ID【{taskModel.DoDevice.ToString()}】未找到对应堆垛机设备" };
            }

            if (!string.IsNullOrEmpty(taskModel.LocEnd))
            {
                endStation = await _repositoryLocation.GetAsync(taskModel.LocEnd.ToDecimal());
            }

            // Enum values such as taskState and taskType are sent as their integer values in
            // string form; ids, priority and area are sent as strings.
            SendStackerTaskModel send = new SendStackerTaskModel
            {
                reqSource = "WMS",
                taskId = taskModel.Id.ToString(),
                refTaskId = taskModel.RefTaskId,
                containerCode = taskModel.Lpn,
                containerType = taskModel.ContainerType,
                taskState = taskState.ToInt().ToString(),
                posCode = startStation,
                channelCode = facility.Lane.ToString(),
                targetPos = ToStation,
                taskType = taskType.ToInt().ToString(),
                priorityLevel = taskModel.Priority.ToString(),
                wareHouse = taskModel.AreaId.ToString(),
                endPoint = endStation == null ? "" : endStation.StationCode,
                define1 = taskModel.Udf01,
                define2 = taskModel.Udf02
            };

            // The payload is sent as a UTF-8 JSON POST with a Timeout of 6000.
            string json = JsonConvert.SerializeObject(send);
            HttpItemModel httpitem = new HttpItemModel
            {
                URL = url,
                @Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                Postdata = json.ToString(),
                Timeout = 6000,
                Accept = "*/*"
            };

            HttpHelper httphelper = new HttpHelper();
            // The post runs synchronously inside this async method; only the database lookups
            // above are awaited.
            var result = httphelper.HttpPost(httpitem);

            //返回
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var html = result.Html;
                // A 200 reply must hold JSON in the WcsResponseModel shape. A body that fails to
                // parse throws out of this method.
                WcsResponseModel resu = JsonConvert.DeserializeObject<WcsResponseModel>(html);

                // Only code "1" is passed back unchanged. Any other code becomes a fresh code "0"
                // response that keeps just the WCS message.
                if (resu.code == "1")
                {
                    return resu;
                }
                else
                {
                    return new WcsResponseModel() { code = "0", msg = resu.msg };
                }
            }
            else
            {
                // For a non-200 status the raw response body is returned as the message under code
                // "0".
                return new WcsResponseModel() { code = "0", msg = result.Html };
            }
        }
    }
}
