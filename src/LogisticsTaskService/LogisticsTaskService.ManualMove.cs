/*
 * Creates a manual relocation task that moves one pallet between two storage slots in the same
 * area and layer, then sends that task to an external equipment service. The input is checked
 * first. The source slot must hold stock, be unreserved and have inventory with free quantity. The
 * target must be empty, free and not an inbound port. For an inner slot, its outer neighbour is
 * checked as well. Next, a lane device with spare task capacity is picked, and one unit of work
 * adds the task, reserves the slots and posts the JSON request. Commit is reached only when the
 * reply is HTTP 200 with code "1"; every refusal or caught exception comes back as a failed
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Receipt;
using System.Linq.Expressions;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Lib.Data.Core;
using System.Reflection;
using SysaTro.Module.Wms.Domain.Inventory;
using Newtonsoft.Json;
using SysaTro.Module.Wms.Domain.Facility.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.Facility;
using System.Net;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 任务管理
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// 移库手动生成任务
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> STDManualMoveTask(ManualMoveModel model)
        {
            #region 参数校验
            // A null model or any null required field ends the call before any repository access.
            if (model == null)
                return ResultModel.Failed(string.Format("移库参数异常"));
            if (model.AreaId == null)
                return ResultModel.Failed(string.Format("库区ID必填"));
            if (model.Layer == null)
                return ResultModel.Failed(string.Format("层别必填"));
            if (model.LocFrom == null)
                return ResultModel.Failed(string.Format("移库起始储位异常"));
            if (model.LocTo == null)
                return ResultModel.Failed(string.Format("移库目标储位异常"));
            #endregion

            // Starts as a placeholder with a default Id, so the Id > 0 test before reserving it
            // skips it when the target is not an inner slot. After the outer-slot lookup it may
            // instead be null.
            LocationEntity locationToOut = new LocationEntity();
            try
            {
                #region 验证

                #region 验证起始储位有无库存
                // Source and target are looked up with the same filter: matching area, layer and
                // code, AreaType other than 2 and LocationSize 1. FirstAsync can yield null, which
                // the next check handles.
                LocationEntity locationFrom = await _repositoryLocation.Find(m => m.AreaId == model.AreaId && m.Layer == model.Layer && m.LocationCode == model.LocFrom && (int)m.AreaType != 2 && (int)m.LocationSize == 1).FirstAsync();
                if (locationFrom == null)
                    return ResultModel.Failed(string.Format("起始储位【{0}】找不到有效储位数据", model.LocFrom));
                // An empty Lpn means no pallet, so nothing can be moved; this check and the
                // target's Lpn check only compare against the empty string.
                if (locationFrom.Lpn == "")
                    return ResultModel.Failed(string.Format("起始储位【{0}】无货,不可移库", model.LocFrom));
                // A stocked slot that no task holds is Occupied. Any other state means the slot is
                // already tied to a task.
                if (locationFrom.TakeUpType != TakeUpType.Occupied)
                    return ResultModel.Failed("起始储位【" + model.LocFrom + "】有任务,不可移库");
                // Free quantity is Qty minus every committed, pending and archived amount. For
                // example, Qty 10 with QtyAllocated 4 and the rest 0 gives 6, so the row
                // qualifies; a row where the deductions reach 10 does not.
                InventoryEntity inventoryEntity = await _repositoryInventory.Find(m => m.LocId == locationFrom.Id
                && (m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer - m.PendingMoveIn - m.ArchiveQty > 0)).FirstAsync();
                if (inventoryEntity == null)
                    return ResultModel.Failed(string.Format("起始储位【{0}】找不到有效库存数据", model.LocFrom));
                #endregion
                #region 验证目标储位无货可用
                // The target slot must pass the same filter as the source, be free (占用) and have
                // no pallet.
                LocationEntity locationTo = await _repositoryLocation.Find(m => m.AreaId == model.AreaId && m.Layer == model.Layer && m.LocationCode == model.LocTo && (int)m.AreaType != 2 && (int)m.LocationSize == 1).FirstAsync();
                if (locationTo == null)
                    return ResultModel.Failed(string.Format("目标储位【{0}】找不到有效储位数据", model.LocTo));
                if (locationTo.LocationType == LocationType.入库口)
                    return ResultModel.Failed("目标储位【" + locationTo.LocationCode + "】为入库口,不可移库");
                if (locationTo.TakeUpType != TakeUpType.占用)
                    return ResultModel.Failed("目标储位【" + locationTo.LocationCode + "】有任务,不可移库");
                if (locationTo.Lpn != "")
                    return ResultModel.Failed(string.Format("目标储位【{0}】有货,不可移库", model.LocTo));
                #endregion

                // For an inner source slot, the outer slot in the same zone, location type, group,
                // column and layer is fetched. Only the first match is checked, and if none exists
                // the source passes unchecked.
                if (locationFrom.InsideOrOutside == InsideOrOutside.内)
                {
                    var query = new LocationQueryModel
                    {
                        ZoneId = locationFrom.ZoneId,
                        LocationType = locationFrom.LocationType,
                        Group = locationFrom.Group,
                        InsideOrOutside = InsideOrOutside.外,
                        Column = locationFrom.Column,
                        Layer = locationFrom.Layer,
                        Enabled = Enabled.有效
                    };
                    var list = await _repositoryLocation.QueryAll(query);
                    var locationFromOut = list.FirstOrDefault();
                    if (locationFromOut != null)
                    {
                        if (locationFromOut.TakeUpType != TakeUpType.占用)
                            return ResultModel.Failed("起始储位【" + model.LocFrom + "】的外层储位【" + locationFromOut.LocationCode + "】有任务,不可移库");
                        if (locationFromOut.Lpn != "")
                            return ResultModel.Failed("起始储位【" + model.LocFrom + "】的外层储位【" + locationFromOut.LocationCode + "】有货,不可移库");
                    }
                }

                // The target's outer slot is checked the same way. It is kept in locationToOut so
                // that it can be reserved along with the move.
                if (locationTo.InsideOrOutside == InsideOrOutside.内)
                {
                    var query = new LocationQueryModel
                    {
                        ZoneId = locationTo.ZoneId,
                        LocationType = locationTo.LocationType,
                        Group = locationTo.Group,
                        InsideOrOutside = InsideOrOutside.外,
                        Column = locationTo.Column,
                        Layer = locationTo.Layer,
                        Enabled = Enabled.有效
                    };
                    var list = await _repositoryLocation.QueryAll(query);
                    locationToOut = list.FirstOrDefault();
                    // When the target's outer slot is the source itself, its checks are skipped,
                    // because the source holds a pallet and is about to be vacated by this same
                    // move.
                    if (locationToOut != null && locationToOut.Id != locationFrom.Id)
                    {
                        if (locationToOut.TakeUpType != TakeUpType.占用)
                            return ResultModel.Failed("目标储位【" + model.LocTo + "】的外层储位【" + locationToOut.LocationCode + "】有任务,不可移库");
                        if (locationToOut.Lpn != "")
                            return ResultModel.Failed("目标储位【" + model.LocTo + "】的外层储位【" + locationToOut.LocationCode + "】有货,不可移库");
                    }
                }

                #region 验证上下架设备状态
                // Devices are looked up by the source slot's area and lane. Only enabled devices
                // in the 待机 or 运行 state count.
                var facilityResult = await _utils.GetFacility(locationFrom.AreaId, locationFrom.Lane);
                if (!facilityResult.Successful)
                    return ResultModel.Failed(string.Format("储位所在巷道上下架设备信息异常=>不可移库"));
                List<FacilityEntity> facilities = facilityResult.Data;
                List<FacilityEntity> validFacilities = facilities.Where(t => (t.FacilityStatus == FacilityStatus.待机 || t.FacilityStatus == FacilityStatus.运行) && t.Enabled == Enabled.有效).ToList();
                if (validFacilities.Count == 0)
                    return ResultModel.Failed(string.Format("储位所在巷道上下架设备信息异常=>不可移库"));

                // Stays an empty entity if the loop picks nothing, and the move is then refused.
                FacilityEntity facility = new FacilityEntity();
                LogisticsDevice logisticsDevice = LogisticsDevice.输送线;
                // Takes the first valid facility whose count of tasks in the 待生成 state is below
                // its MultiTask limit. If none qualifies, the move is refused below.
                for (int i = 0; i < validFacilities.Count; i++)
                {
                    // The facility type picks the device kind stored on the task and used in the
                    // load query; any type not listed counts as a conveyor.
                    logisticsDevice = validFacilities[i].FacilityType switch
                    {
                        FacilityType.往复提升机 => LogisticsDevice.往复提升机,
                        FacilityType.堆垛机 => LogisticsDevice.堆垛机,
                        FacilityType.穿梭板 => LogisticsDevice.穿梭板,
                        _ => LogisticsDevice.输送线,
                    };
                    var query = new LogisticsTaskQueryModel
                    {
                        DoDevice = validFacilities[i].Id.ToInt(),
                        LogisticsDevice = logisticsDevice,
                        Enabled = Enabled.有效
                    };
                    // As an example, MultiTask 2 with one task in the 待生成 state gives 1 < 2, so
                    // this facility is chosen. With two such tasks the loop moves on to the next
                    // facility.
                    var tasks = (await _repository.QueryAll(query)).Where(t => t.LogisticsStatus == LogisticsStatus.待生成).ToList().Count;
                    if (tasks < validFacilities[i].MultiTask.ToInt())
                    {
                        facility = validFacilities[i];
                        break;
                    }
                }
                // The check fails when facility is still the placeholder from above, that is, when
                // no list entry was assigned in the loop.
                if (!validFacilities.Contains(facility))
                    return ResultModel.Failed(string.Format("储位所在巷道上下架设备任务已满=>不可移库"));
                #endregion

                #endregion

                #region 手动生成移库任务
                using (var unitOfWork = _dbContext.NewUnitOfWork())
                {
                    #region 移库起始储位生成任务

                    // SourceOrder is the 移库 prefix number followed by a new generated id. Priority
                    // 30 here matches the priorityLevel "30" sent in the request below.
                    var logisticsTask = new LogisticsTaskEntity
                    {
                        WhseId = locationFrom.WhseId,
                        AreaId = locationFrom.AreaId,
                        LogisticsDevice = logisticsDevice,
                        Lpn = locationFrom.Lpn,
                        ContainerType = inventoryEntity.ContainerType,
                        SourceOrder = ((int)OrderPrefix.移库).ToString() + IdHelper.NextId().ToString(),
                        LogisticsType = LogisticsType.移库,
                        Group = "1",
                        GroupPriority = 0,
                        Priority = 30,
                        DoDevice = facility.Id.ToInt(),
                        LocFrom = locationFrom.Id,
                        LocTo = locationTo.Id,
                        LocMiddle = "",
                        LocEnd = "",
                        LogisticsStatus = LogisticsStatus.任务生成,
                        StartTime = DateTimeHelper.DefaultTime,
                        FinishTime = DateTimeHelper.DefaultTime,
                        Enabled = Enabled.有效,
                        ReceiptLot = inventoryEntity.ReceiptLot,
                    };
                    // The task row and the three slot reservations all go through the same unit of
                    // work, so they are committed together or not at all.
                    await _repository.AddAsync(logisticsTask, unitOfWork);
                    locationFrom.TakeUpType = TakeUpType.预约;
                    await _repositoryLocation.UpdateAsync(locationFrom, unitOfWork);
                    // The target takes the source pallet's Lpn as soon as it is reserved, before
                    // the move actually runs.
                    locationTo.Lpn = locationFrom.Lpn;
                    locationTo.TakeUpType = TakeUpType.预约;
                    await _repositoryLocation.UpdateAsync(locationTo, unitOfWork);
                    if (locationToOut != null && locationToOut.Id > 0)
                    {
                        locationToOut.TakeUpType = TakeUpType.预约;
                        await _repositoryLocation.UpdateAsync(locationToOut, unitOfWork);
                    }
                    #endregion
                    #region 下发任务
                    //获取库区系统配置的堆垛机上层任务下发URL
                    var webResult = _utils.GetInterfaceConfigurationUrl("堆垛机任务下发", logisticsTask.AreaId);
                    string url;
                    if (webResult.Successful)
                        url = webResult.Data;
                    else
                        return ResultModel.Failed(webResult.Msg);
                    {
                        // Each location code must have at least six characters, split into three
                        // pairs with leading zeros trimmed. For example, "010203" becomes "1-2-3".
                        // A shorter code throws, and the catch below reports it.
                        var row = locationFrom.LocationCode.Substring(0, 2).TrimStart('0') + "-" + locationFrom.LocationCode.Substring(2, 2).TrimStart('0') + "-" + locationFrom.LocationCode.Substring(4, 2).TrimStart('0');
                        var row1 = locationTo.LocationCode.Substring(0, 2).TrimStart('0') + "-" + locationTo.LocationCode.Substring(2, 2).TrimStart('0') + "-" + locationTo.LocationCode.Substring(4, 2).TrimStart('0');
                        SendStackerTaskModel sendStackerTaskModel = new SendStackerTaskModel();
                        sendStackerTaskModel.reqSource = "WMS";
                        // taskId carries logisticsTask.Id, linking the external reply to this task
                        // row.
                        sendStackerTaskModel.taskId = logisticsTask.Id.ToString();
                        sendStackerTaskModel.refTaskId = "";
                        sendStackerTaskModel.containerCode = locationFrom.Lpn;
                        sendStackerTaskModel.containerType = inventoryEntity.ContainerType;
                        sendStackerTaskModel.taskState = ((int)TaskState.设备自动开始).ToString();
                        sendStackerTaskModel.posCode = row;
                        // The lane comes from the chosen facility.
                        sendStackerTaskModel.channelCode = facility.Lane.ToString();
                        sendStackerTaskModel.targetPos = row1;
                        sendStackerTaskModel.taskType = ((int)TaskType.搬运).ToString();
                        sendStackerTaskModel.priorityLevel = "30";
                        // wareHouse is sent as the area id from the request model, not the source
                        // slot's warehouse id.
                        sendStackerTaskModel.wareHouse = model.AreaId.ToString();
                        string jsonObj = JsonConvert.SerializeObject(sendStackerTaskModel);
                        // A POST of UTF-8 JSON with a timeout of 6000, in whatever unit HttpHelper
                        // uses; the call is synchronous inside this async method.
                        var httpItem = new HttpItemModel()
                        {
                            URL = url,
                            Encoding = Encoding.UTF8,
                            PostEncoding = Encoding.UTF8,
                            Method = "post",
                            ContentType = "application/json",
                            Postdata = jsonObj,
                            Timeout = 6000,
                            Accept = "*/*",
                        };
                        var hp = new HttpHelper();
                        HttpResultModel httpResult = hp.HttpPost(httpItem);
                        // Success needs both HTTP 200 and a body whose code field is "1". Any
                        // other status sends the raw body back as the failure text.
                        if (httpResult.StatusCode == HttpStatusCode.OK)
                        {
                            var retult = httpResult.Html;
                            // A body that does not deserialize into WcsResponseModel throws or
                            // yields null, and in either case the catch below turns it into a
                            // failed result.
                            var wcsResponse = JsonConvert.DeserializeObject<WcsResponseModel>(retult);
                            if (wcsResponse.code == "1")
                            {
                                // Only on this path does the task move to 生成下发 and the unit of
                                // work commit, so the task and the reservations persist.
                                logisticsTask.LogisticsStatus = LogisticsStatus.生成下发;
                                await _repository.UpdateAsync(logisticsTask, unitOfWork);
                                unitOfWork.Commit();
                                return ResultModel.Success();
                            }
                            else
                            {
                                // A rejected request is logged with both slot codes and the
                                // service message. It returns without calling Commit.
                                await _messageLogger.MessageLog("手动移库任务执行异常=>", MethodBase.GetCurrentMethod(), model.LocFrom, model.LocTo, "手动移库任务执行异常=>移库任务下发失败" + wcsResponse.msg);
                                return ResultModel.Failed("移库任务下发失败：" + wcsResponse.msg);
                            }
                        }
                        else
                        {
                            await _messageLogger.MessageLog("手动移库任务执行异常=>", MethodBase.GetCurrentMethod(), model.LocFrom, model.LocTo, "手动移库任务执行异常=>移库任务下发失败" + httpResult.Html);
                            return ResultModel.Failed("移库任务下发失败：" + httpResult.Html);
                        }
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception exs)
            {
                // Any exception from the queries, the slicing of location codes, HTTP or JSON is
                // returned in full text inside the failure message instead of being thrown.
                string msg = exs?.ToString();
                return ResultModel.Failed("手动移库任务执行异常：" + msg);
            }
        }

    }
}
