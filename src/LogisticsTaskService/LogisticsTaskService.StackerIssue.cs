/*
 * Sends pending stacker (Unitload) logistics tasks to WCS, optionally only those with one
 * RefTaskId, after grouping them by logistics type and picking a WCS task type per group. Before a
 * task is sent, its device must exist and be usable and both its from and to locations must
 * resolve; a task that fails a check is written to _messageLogger and stays pending for a later
 * run. Tasks that WCS accepts with code "1" move to LDloadprocessing. Outbound (Archive) tasks
 * also mark both locations as allocated through one unit of work, and may send the pallet in the
 * outer slot ahead of an inner one. The method returns success in every case, so errors show up
 * only in the message log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Mapper.AutoMapper.Extensions;
using SysaTro.Lib.Utils.Core.ResultAndException;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Infrastructure;
using Newtonsoft.Json;
using TaskState = SysaTro.Module.Wms.Domain.Wcs.Enums.TaskState;
using TaskType = SysaTro.Module.Wms.Domain.Wcs.Enums.TaskType;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService

{
    /// <summary>
    /// 物流任务下发服务实现
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// 堆垛机下发
        /// </summary>
        /// <param name="RefTaskId"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDIssueStackerTask(string RefTaskId = "")
        {
            // Any exception thrown while tasks are being sent ends the whole run, but it is caught
            // below and only logged. Tasks already updated before the exception keep their new
            // status, and tasks not yet reached stay LDpending.
            try
            {
                #region 调度下发
                //1、下发状态为：待下发
                //2、滞留状态不能为禁止
                var model = new LogisticsTaskQueryModel();
                // Both branches apply the same status, device and Enabled filters. The only
                // difference is that a non-empty RefTaskId also limits the query to that
                // reference, so an empty string means every pending Unitload task that is not
                // blocked.
                if (!string.IsNullOrEmpty(RefTaskId))
                {
                    model.RefTaskId = RefTaskId;
                    model.LogisticsStatus = LogisticsStatus.LDpending;
                    model.LogisticsDevice = LogisticsDevice.Unitload;
                    model.Enabled = Enabled.Deblocking;
                }
                else
                {
                    model.LogisticsStatus = LogisticsStatus.LDpending;
                    model.LogisticsDevice = LogisticsDevice.Unitload;
                    model.Enabled = Enabled.Deblocking;
                }
                // The query returns each task that is waiting to be sent (LDpending), belongs to
                // the stacker device type and is not blocked. The switch below then handles these
                // tasks by logistics type.
                var logistcsTaskList = await _repository.QueryAll(model);
                // This is a cutoff one minute before the current time. Move-connect tasks, and
                // inbound or plan tasks when RefTaskId is given, are only taken if they were
                // created before this cutoff. For example, at 10:05:30 a task created at 10:05:00
                // is left for a later run.
                DateTime time = DateTime.Now.AddMinutes(-1);
                // Grouping by LogisticsType gives one entry per type. Each type then gets its own
                // ordering, WCS task type and side effects in the switch below.
                var taskGroupList = logistcsTaskList.GroupBy(x => x.LogisticsType).Select(group => new LogisticsTypeGroupTask
                {
                    LogisticsType = group.Key,
                    LogisticsTaskList = group.ToList()
                }).ToList();
                foreach (var itemTask in taskGroupList)
                {
                    switch (itemTask.LogisticsType)
                    {
                        #region 移动接驳
                        // Move-connect tasks are sent to WCS as MoveStorage. On success only the
                        // task status is changed; the locations are not touched.
                        case LogisticsType.Moveconnect:

                            //排序重新计算优先级
                            var moveTaskList = itemTask.LogisticsTaskList.Where(t => t.CreatedTime < time).OrderBy(it => it.CreatedTime).OrderByDescending(it => it.Priority).ToList();
                            // Tasks are handled one at a time, and every lookup and WCS call is
                            // awaited in turn. A failure on one task moves on to the next, so one
                            // bad task does not stop the rest of the group.
                            for (int i = 0; i < moveTaskList.Count; i++)
                            {
                                var wcsResult = new WcsResponseModel();
                                var task = moveTaskList[i];
                                // DoDevice is the id of the stacker that will carry out the task.
                                // The task is skipped if that device is missing or blocked, or is
                                // in utilization-error, communication-error, error or offline
                                // status; any other status is accepted.
                                var facility = await _facilityRepository.GetAsync(task.DoDevice);
                                if (facility == null || facility.Enabled == Enabled.Blocking || facility.FacilityStatus == FacilityStatus.ACUtilizationError ||
                                    facility.FacilityStatus == FacilityStatus.ACCommunicationError || facility.FacilityStatus == FacilityStatus.ACError ||
                                    facility.FacilityStatus == FacilityStatus.ACOffline)
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(),task.ReceiptLot,task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：【" + task.DoDevice + "#】堆垛机异常");
                                    continue;
                                }
                                // LocFrom and LocTo are location ids. Both are loaded so that
                                // their LocationCode values can be sent to WCS, because WCS
                                // receives codes and not ids.
                                var start = await _repositoryLocation.GetAsync(task.LocFrom);
                                var end = await _repositoryLocation.GetAsync(task.LocTo);
                                if (start == null)
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：起始站点【" + task.LocFrom + "】异常");
                                    continue;
                                }
                                if (end == null)
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：目标站点【" + task.LocTo + "】异常");
                                    continue;
                                }
                                // IssueStackerToWCS is given TaskState.Create, the two location
                                // codes and the WCS task type, and it returns a WcsResponseModel.
                                // Only its code and msg fields are read here.
                                wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.MoveStorage);
                                // Only code "1" counts as accepted. On any other code the task
                                // stays LDpending with no change, so the next run picks it up and
                                // sends it again.
                                if (wcsResult.code == "1")
                                {
                                    // Setting LDloadprocessing takes the task out of the LDpending
                                    // query. This is what stops it being sent twice on later runs.
                                    task.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                    await _repository.UpdateAsync(task);
                                }
                                else
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：WCS返回结果" + wcsResult.msg);
                                    continue;
                                }
                            }
                            break;

                        #endregion
                        #region 盘点下发

                        // Inventory (stock-count) tasks use the same device and location checks as
                        // move-connect tasks, but have no one-minute age filter. They are sent as
                        // MSInventory.
                        case LogisticsType.InventoryTasking:

                            //排序重新计算优先级
                            var stockOutTaskList = itemTask.LogisticsTaskList.OrderBy(it => it.CreatedTime).OrderByDescending(it => it.Priority).ToList();
                            for (int i = 0; i < stockOutTaskList.Count; i++)
                            {
                                var wcsResult = new WcsResponseModel();
                                var task = stockOutTaskList[i];
                                var facility = await _facilityRepository.GetAsync(task.DoDevice);
                                if (facility == null || facility.Enabled == Enabled.Blocking || facility.FacilityStatus == FacilityStatus.ACUtilizationError ||
                                    facility.FacilityStatus == FacilityStatus.ACCommunicationError || facility.FacilityStatus == FacilityStatus.ACError ||
                                    facility.FacilityStatus == FacilityStatus.ACOffline)
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：【" + task.DoDevice + "#】堆垛机异常");
                                    continue;
                                }
                                var start = await _repositoryLocation.GetAsync(task.LocFrom);
                                var end = await _repositoryLocation.GetAsync(task.LocTo);
                                // A single message covers both a missing start and a missing end.
                                // The null-conditional operators leave the missing location's code
                                // blank in the text.
                                if (start == null || end == null)
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：起始站点【" + start?.LocationCode + "】或目标站点[" + end?.LocationCode + "]异常");
                                    continue;
                                }
                                var config = _configProvider.Get<WmsConfig>();
                                var WmsConfig = config.InterfaceConfig.Find(it => it.Enabled == Enabled.Deblocking && it.InterfaceName== "堆垛机任务下发" && it.AreaId == task.AreaId);
                                // A rejection is handled the same way as for move-connect tasks:
                                // only code "1" changes the status to LDloadprocessing.
                                wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.MSInventory);
                                if (wcsResult.code == "1")
                                {
                                    task.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                    await _repository.UpdateAsync(task);
                                }
                                else
                                {
                                    await _messageLogger.MessageLog("STD05--堆垛机任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务ID【" + task.Id.ToString() + "】下发失败：WCS返回结果" + wcsResult.msg);
                                    continue;
                                }
                            }
                            break;
                        #endregion
                        #region 出库下发
                        // Outbound tasks are sent as OutStorage. Each success marks both the start
                        // and end locations as allocated, records the LPN on the end location, and
                        // saves these changes together with the task status through one unit of
                        // work.
                        case LogisticsType.Archive:

                            //需要依次优先级，任务创建时间；
                            var outTaskList = itemTask.LogisticsTaskList.OrderBy(it => it.CreatedTime).OrderByDescending(it => it.Priority).ToList();
                            // The sort puts higher Priority first. Because OrderByDescending is a
                            // stable sort, tasks with equal priority keep their earlier ascending
                            // CreatedTime order; for example, priorities 1, 3, 3 created at 9:00,
                            // 8:00, 7:00 come out as 3@7:00, 3@8:00, 1@9:00.
                            if(outTaskList.Count > 0)
                            {
                                //按出库站点进行分组查询
                                var groupOutTaskList = outTaskList.GroupBy(x => x.LocTo).Select(group => new StoreInfo
                                {
                                    OutStation = group.Key,
                                    List = group.ToList()
                                }).ToList();
                                // One unit of work covers every outbound task in this run. Each
                                // successful send calls Commit on it, while a rejected send passes
                                // no changes to it.
                                using (var uow = _dbContext.NewUnitOfWork())
                                {
                                    foreach (var groupOutTask in groupOutTaskList)
                                    {
                                        if (groupOutTask.List.Count > 0)
                                        {
                                            for (int i = 0; i < groupOutTask.List.Count; i++)
                                            {
                                                var task = groupOutTask.List[i];
                                                // A task is skipped if it has no device (DoDevice 0)
                                                // or is no longer pending. The status check matters
                                                // because the outer-slot branch below can already
                                                // have sent a task in this run. That task is the
                                                // same object held in outTaskList, so its status was
                                                // changed in memory, and when the loop reaches it
                                                // here it is not sent a second time.
                                                if (task.DoDevice == 0 || task.LogisticsStatus != LogisticsStatus.LDpending)
                                                {
                                                    continue;
                                                }
                                                var facility = await _facilityRepository.GetAsync(task.DoDevice);
                                                // The device check here is stricter than for the
                                                // other types: the stacker must be exactly idle or
                                                // working. Any other status, including statuses the
                                                // other branches accept, skips the task.
                                                if (facility == null || facility.Enabled == Enabled.Blocking || (facility.FacilityStatus != FacilityStatus.ACIdle && facility.FacilityStatus != FacilityStatus.ACWorking))
                                                {
                                                    await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务号" + task.Id.ToString() + "盘点出库任务下发失败：[" + task.DoDevice + "#]堆垛机异常");
                                                    continue;
                                                }
                                                var start = await _repositoryLocation.GetAsync(task.LocFrom);
                                                var end = await _repositoryLocation.GetAsync(task.LocTo);
                                                if (start == null || end == null)
                                                {
                                                    await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务号" + task.Id.ToString() + "出库任务下发失败：起始站点[" + start?.LocationCode + "]或目标站点[" + end?.StationCode + "]异常");
                                                    continue;
                                                }
                                                //点位为货格点位并且在户内时判断是否为托盘末尾的那个托盘
                                                if (start.InsideOrOutside == InsideOrOutside.Indoor)
                                                {
                                                    // The query looks for the Outdoor location that
                                                    // shares the start's zone, location type, group,
                                                    // column and layer, which is the slot on the outer
                                                    // side of the same position. Only the first match is
                                                    // used.
                                                    var locationQuery = new LocationQueryModel
                                                    {
                                                        ZoneId = start.ZoneId,
                                                        LocationType = start.LocationType,
                                                        Group = start.Group,
                                                        InsideOrOutside = InsideOrOutside.Outdoor,
                                                        Column = start.Column,
                                                        Layer = start.Layer
                                                    };
                                                    var outPlace = await _repositoryLocation.QueryAll(locationQuery);
                                                    var outSide = outPlace.FirstOrDefault();
                                                    // If no outer location matches, nothing needs to
                                                    // move first, so the current task is sent from its
                                                    // own start to its own end.
                                                    if (outSide == null)
                                                    {
                                                        //库外无托盘直接搬出到暂存位
                                                        var wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.OutStorage);
                                                        if (wcsResult.code == "1")
                                                        {
                                                            start.TakeUpType = TakeUpType.isAllocation;
                                                            await _repositoryLocation.UpdateAsync(start, uow);
                                                            end.TakeUpType = TakeUpType.isAllocation;
                                                            end.Lpn = task.Lpn;
                                                            await _repositoryLocation.UpdateAsync(end, uow);
                                                            task.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                                            await _repository.UpdateAsync(task, uow);
                                                            // The commit comes after the WCS call has succeeded.
                                                            // A location or task update that fails with an
                                                            // exception lands in the outer catch, and this
                                                            // task's changes are then not committed.
                                                            uow.Commit();
                                                        }
                                                        else
                                                        {
                                                            await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务号" + task.Id.ToString() + "出库任务下发失败：返回结果" + wcsResult.msg);
                                                        }
                                                    }
                                                    else //不空搬到暂存位
                                                    {
                                                        //为托盘末尾
                                                        List<LogisticsTaskEntity> outSideTask = outTaskList.Where(m => m.LocFrom == outSide.Id && m.LogisticsStatus == LogisticsStatus.LDpending).ToList();
                                                        var outSideTaskFirst = outSideTask.FirstOrDefault();
                                                        //有下发出库任务
                                                        if (outSideTaskFirst != null)
                                                        {
                                                            // The outer task's own destination is loaded here
                                                            // because it can differ from the current task's end.
                                                            // If that destination is missing, the loop continues
                                                            // and neither task is sent.
                                                            var outSideEnd = await _repositoryLocation.GetAsync(outSideTaskFirst.LocTo);
                                                            if (outSideEnd == null)
                                                            {
                                                                await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), outSideTaskFirst.ReceiptLot, outSideTaskFirst.Id.ToString(), "任务号" + outSideTaskFirst.Id.ToString() + "出库任务下发失败：目标站点ID[" + outSideTaskFirst.LocTo + "]异常");
                                                                continue;
                                                            }
                                                            // The WCS call uses the outer slot's code and the
                                                            // outer task's destination. The status and
                                                            // allocation changes that follow also apply to the
                                                            // outer task, not to the current one.
                                                            var wcsResult = await IssueStackerToWCS(outSideTaskFirst, TaskState.Create, outSide.LocationCode, outSideEnd.LocationCode, TaskType.OutStorage);
                                                            if (wcsResult.code == "1")
                                                            {
                                                                outSide.TakeUpType = TakeUpType.isAllocation;
                                                                await _repositoryLocation.UpdateAsync(outSide, uow);
                                                                outSideEnd.TakeUpType = TakeUpType.isAllocation;
                                                                outSideEnd.Lpn = outSideTaskFirst.Lpn;
                                                                await _repositoryLocation.UpdateAsync(outSideEnd, uow);
                                                                outSideTaskFirst.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                                                await _repository.UpdateAsync(outSideTaskFirst, uow);
                                                                uow.Commit();
                                                            }
                                                            else
                                                            {
                                                                await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), outSideTaskFirst.ReceiptLot, outSideTaskFirst.Id.ToString(), "下发失败：WCS返回结果" + wcsResult.msg);
                                                            }
                                                        }
                                                        else //未下发出库任务
                                                        {
                                                            // The outer location exists but no pending task
                                                            // starts from it. Nothing has to be cleared first,
                                                            // so the current inner task is sent directly.
                                                            var wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.OutStorage);
                                                            if (wcsResult.code == "1")
                                                            {
                                                                start.TakeUpType = TakeUpType.isAllocation;
                                                                await _repositoryLocation.UpdateAsync(start, uow);
                                                                end.TakeUpType = TakeUpType.isAllocation;
                                                                end.Lpn = task.Lpn;
                                                                await _repositoryLocation.UpdateAsync(end, uow);
                                                                task.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                                                await _repository.UpdateAsync(task, uow);
                                                                uow.Commit();
                                                            }
                                                            else
                                                            {
                                                                await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(), "任务号" + task.Id.ToString() + "出库任务下发失败：返回结果" + wcsResult.msg);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    //不在户内点直接搬出
                                                    var wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.OutStorage);
                                                    if (wcsResult.code == "1")
                                                    {
                                                        start.TakeUpType = TakeUpType.isAllocation;
                                                        await _repositoryLocation.UpdateAsync(start, uow);
                                                        end.TakeUpType = TakeUpType.isAllocation;
                                                        // Unlike the other outbound paths, which copy the
                                                        // task's LPN, this path copies the LPN from the
                                                        // start location onto the end location.
                                                        end.Lpn = start.Lpn;
                                                        await _repositoryLocation.UpdateAsync(end, uow);
                                                        task.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                                        await _repository.UpdateAsync(task, uow);
                                                        uow.Commit();
                                                    }
                                                    else
                                                    {
                                                        // This log entry records RefTaskId and an empty id
                                                        // instead of the task's ReceiptLot and Id. The task
                                                        // id appears only inside the message text.
                                                        await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), RefTaskId, "", "任务号" + task.Id.ToString() + "出库任务下发失败：返回结果" + wcsResult.msg);
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion
                        #region 入库和接驳
                        // Order tasks and plan tasks share one loop. The WCS task type is chosen
                        // per task below: StorageIn for Ordertask and PlanSupply for Plantask.
                        case LogisticsType.Ordertask:
                        case LogisticsType.Plantask:
                            List<LogisticsTaskEntity> inTaskList = new List<LogisticsTaskEntity>();
                            // With no RefTaskId, every pending task of these types is taken. With
                            // a RefTaskId, only tasks created more than a minute ago are taken.
                            // Both lists use the same priority-then-creation-time ordering.
                            if (string.IsNullOrEmpty(RefTaskId))
                                inTaskList = itemTask.LogisticsTaskList.OrderBy(it => it.CreatedTime).OrderByDescending(it => it.Priority).ToList();
                            else
                                inTaskList = itemTask.LogisticsTaskList.Where(t => t.CreatedTime < time).OrderBy(it => it.CreatedTime).OrderByDescending(it => it.Priority).ToList();
                            for (int i = 0; i < inTaskList.Count; i++)
                            {
                                // wcsResult starts as an empty response. Because the two branches
                                // below cover the only types this case receives, it is always
                                // replaced before its code is checked.
                                var wcsResult = new WcsResponseModel();
                                var task = inTaskList[i];
                                var facility = await _facilityRepository.GetAsync(task.DoDevice);
                                if (facility == null || facility.Enabled == Enabled.Blocking || facility.FacilityStatus == FacilityStatus.ACUtilizationError ||
                                    facility.FacilityStatus == FacilityStatus.ACCommunicationError || facility.FacilityStatus == FacilityStatus.ACError ||
                                    facility.FacilityStatus == FacilityStatus.ACOffline)
                                {
                                    // Failures in this case log RefTaskId and an empty id, so the
                                    // task is identified only by the id inside the message text.
                                    await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), RefTaskId, "", "任务号" + task.Id.ToString() + "入库任务下发失败，设备ID：[" + task.DoDevice + "]堆垛机状态异常");
                                    continue;
                                }
                                var start = await _repositoryLocation.GetAsync(task.LocFrom);
                                var end = await _repositoryLocation.GetAsync(task.LocTo);
                                if (start == null || end == null)
                                {
                                    await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), RefTaskId, "", "任务号" + task.Id.ToString() + "任务号" + task.Id.ToString() + "出库任务下发失败：起始站点ID[" + task.LocFrom + "]或目标站点ID[" + task.LocTo + "]异常");
                                    continue;
                                }
                                if (task.LogisticsType == LogisticsType.Ordertask)
                                {
                                    wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.StorageIn);//堆垛机入库
                                }
                                else if (task.LogisticsType == LogisticsType.Plantask)
                                {
                                    wcsResult = await IssueStackerToWCS(task, TaskState.Create, start.LocationCode, end.LocationCode, TaskType.PlanSupply);//计划调拨
                                }
                                // On success only the task status changes. No location is marked
                                // as allocated for inbound or plan tasks.
                                if (wcsResult.code == "1")
                                {
                                    task.LogisticsStatus = LogisticsStatus.LDloadprocessing;
                                    await _repository.UpdateAsync(task);
                                }
                                else
                                {
                                    await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), RefTaskId, "", "任务号" + task.Id.ToString() + "任务号" + task.Id.ToString() + "下发入库任务失败：返回结果" + wcsResult.msg);
                                    continue;
                                }
                            }
                            break;
                        #endregion
                        // Any logistics type without a branch is logged once per group, using its
                        // description text, and is not sent. Those tasks stay LDpending.
                        default:
                            await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), RefTaskId, "", "调度任务类型：【" + itemTask.LogisticsType.ToDescription() + "】未定义下发流程");
                            break;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception text is logged together with RefTaskId, which is empty for a full
                // scan.
                await _messageLogger.MessageLog("堆垛机任务下发执行异常", MethodBase.GetCurrentMethod(), RefTaskId, "", "下发执行异常：" + ex?.ToString());
            }
            // Success is returned even when tasks were rejected or an exception was caught.
            // Callers have to check the message log or the task statuses to see what was actually
            // sent.
            return ResultModel.Success();
        }
    }
}
