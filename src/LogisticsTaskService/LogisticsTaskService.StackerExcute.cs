/*
 * Handles a stacker or shuttle device's request to start a logistics task. It loads the task and
 * its start and target locations, then decides by task type whether the task can be marked
 * executed. For outbound and inventory tasks that start from an inside slot, it inspects the
 * outside slot in the same zone, location type, group, column and layer. When that outside slot
 * holds a pallet but has no task, it creates a relocation task, reserves the outside slot and an
 * empty slot through a unit of work, posts the relocation to WCS over HTTP, and answers with a
 * Failed result saying a relocation was issued. Inbound and return tasks instead check that the
 * target slot, and its paired inside or outside slot, does not conflict with the reported
 * container. Any thrown exception is turned into a Failed result.
 */
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Common.Application;
using SysaTro.Module.Common.Domain;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 物流任务服务
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// Returns Success when the task is marked executed, was already executed, or has a type
        /// the switch does not handle. Returns Failed when a lookup or slot check fails, or when a
        /// blocking outside slot had to be relocated first. A Failed result leaves the requested
        /// task's status unchanged, so a later request runs every check again.
        /// </summary>
        public async Task<IResultModel> StackerExcute(StackerExcuteModel model)
        {
            // Any exception raised inside, for example from parsing refTaskId or from the HTTP
            // call, is caught by the handler at the end and returned as a Failed result instead of
            // propagating to the caller.
            try
            {
                //1、验证/获取任务信息；
                var taskEntity = await _repository.Find(m => m.Id == model.refTaskId.ToLong() && (m.LogisticsDevice == LogisticsDevice.STACKER || m.LogisticsDevice == LogisticsDevice.SHUTTLE))
                                                                               .FirstAsync();
                // The lookup matches refTaskId parsed to a long and also requires the device to be
                // STACKER or SHUTTLE. A task with that id but any other device is reported as
                // missing.
                if (taskEntity == null)
                {
                    // The log key is refTaskId, or containerCode when refTaskId IsNull, so
                    // requests without a reference id can still be traced by container.
                    await _messageLogger.MessageLog("STD06--堆垛机任务执行申请接口=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId.IsNull() ? model.containerCode : model.refTaskId,
                    $"检查任务信息异常=>任务ID【{model.refTaskId}】对应的堆垛机任务不存在");
                    return ResultModel.Failed($"检查任务信息异常=>任务ID【{model.refTaskId}】对应的堆垛机任务不存在");
                }

                // A repeated request for a task that is already IsExecuted succeeds without
                // writing anything, so the status update and StartTime below run at most once per
                // task.
                if (taskEntity.LogisticsStatus == LogisticsStatus.IsExecuted)
                {
                    return ResultModel.Success();
                }

                //2、检查始站是否存在；
                var fromLocation = await _repositoryLocation.Find(m => m.Id == taskEntity.LocFrom).FirstAsync();
                // The start location is required for every type because the outbound and inventory
                // branches read its InsideOrOutside flag and grid fields to find the paired
                // outside slot.
                if (fromLocation == null)
                {
                    await _messageLogger.MessageLog("STD06--堆垛机任务执行申请接口=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId.IsNull() ? model.containerCode : model.refTaskId,
                    $"检查始站信息异常=>起始站点ID【{taskEntity.LocFrom}】找不到站点数据");
                    return ResultModel.Failed($"检查始站信息异常=>起始站点ID【{taskEntity.LocFrom}】找不到有效站点数据");
                }

                //3、检查目标站点是否存在；
                var toLocation = await _repositoryLocation.Find(m => m.Id == taskEntity.LocTo).FirstAsync();
                // The target is loaded and required for every task type, even though only the
                // inbound and return branches read it, so a missing target also fails relocation
                // and outbound tasks.
                if (toLocation == null)
                {
                    await _messageLogger.MessageLog("STD06--堆垛机任务执行申请接口=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId.IsNull() ? model.containerCode : model.refTaskId,
                    $"检查始站信息异常=>标站点ID【{taskEntity.LocTo}】找不到站点数据");
                    return ResultModel.Failed($"检查站点信息异常=>目标站点ID【{taskEntity.LocTo}】找不到有效站点数据");
                }

                // Types without a case here fall through without any update and still reach the
                // final Success. Each branch that allows execution sets IsExecuted and StartTime
                // and saves the task without a unit of work.
                switch (taskEntity.LogisticsType)
                {
                    //4.1.1、移库任务状态直接更新；
                    case LogisticsType.RELOCATION:
                        // A relocation task is executed without any slot checks, because this
                        // method does not inspect slots for it.
                        taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                        taskEntity.StartTime = DateTime.Now;
                        await _repository.UpdateAsync(taskEntity);
                        break;
                    //4.1.2、出库任务；起始储位为内侧储位时需检查其外侧储位
                    case LogisticsType.OUTORDER:
                        // Only an inside start slot can be blocked. The outside partner is found
                        // by matching zone, location type, group, column and layer with the
                        // Outside flag, and the first match is used. An outside start slot goes
                        // straight to the else branch below.
                        if (fromLocation.InsideOrOutside == InsideOrOutside.Inside)
                        {
                            //查询外侧的储位信息
                            var outSide = (await _repositoryLocation.QueryAll(new LocationQueryModel
                            {
                                ZoneId = fromLocation.ZoneId,
                                LocationType = fromLocation.LocationType,
                                Group = fromLocation.Group,
                                InsideOrOutside = InsideOrOutside.Outside,
                                Column = fromLocation.Column,
                                Layer = fromLocation.Layer
                            })).FirstOrDefault();
                            //不存在外侧储位信息则直接正常走流程
                            if (outSide == null)
                            {
                                // No outside partner is configured for this inside slot, so
                                // nothing stands in front of it and the task executes.
                                taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                taskEntity.StartTime = DateTime.Now;
                                await _repository.UpdateAsync(taskEntity);
                            }
                            else
                            {
                                //外侧储位没有任务且无货
                                if (outSide.Lpn == "" && outSide.TakeUpType == TakeUpType.Without)
                                {
                                    // The outside slot has no pallet (empty Lpn) and no
                                    // occupation, so the outbound task can run.
                                    taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                    taskEntity.StartTime = DateTime.Now;
                                    await _repository.UpdateAsync(taskEntity);
                                }
                                else if (outSide.TakeUpType == TakeUpType.Entrust)
                                {
                                    // The outside slot is reserved for an inbound task. The
                                    // outbound task is refused and keeps its status.
                                    return ResultModel.Failed($"该储位的外层储位 {outSide.LocationCode} 有入库任务");
                                }
                                else if (outSide.TakeUpType == TakeUpType.TakeOut)
                                {
                                    // The outside slot is reserved for another outbound task. The
                                    // outbound task is refused and keeps its status.
                                    return ResultModel.Failed($"该储位的外层储位 {outSide.LocationCode} 有出库任务");
                                }
                                else if (outSide.TakeUpType != TakeUpType.Without)
                                {
                                    // This catches every other occupation type, including
                                    // Relocation. A second request made after a relocation was
                                    // dispatched lands here, because the outside slot was set to
                                    // Relocation below, and it keeps failing until that slot's
                                    // occupation is cleared.
                                    return ResultModel.Failed($"该储位的外层储位 {outSide.LocationCode}-{outSide.TakeUpTypeDesc}");
                                }
                                else if (outSide.Lpn != "" && outSide.TakeUpType == TakeUpType.Without)
                                {
                                    //根据外侧储位的库存信息寻找可以移库的库位
                                    using (var unitWork = _dbContext.NewUnitOfWork())
                                    {
                                        //获取库存信息
                                        var inventory = (await _repositoryInventory.Find(m => m.LocId == outSide.Id).ToListAsync()).FirstOrDefault();

                                        // The pallet on the outside slot is the one to move. The
                                        // first inventory row on that slot supplies its container
                                        // type, and the empty slot is searched only within the
                                        // outside slot's zone and lane.
                                        var emptyPlace = _repositoryLocation.QueryEmptyLocation(new LocationQueryModel
                                        {
                                            ZoneId = outSide.ZoneId,
                                            Lane = outSide.Lane
                                        });
                                        // No free slot means the outside pallet cannot be moved.
                                        // The unit of work holds no writes yet, so nothing is
                                        // saved.
                                        if (emptyPlace == null)
                                        {
                                            return ResultModel.Failed($"当前出库储位对应的外层储位{outSide.LocationCode}需移库，但未找到可移库的空储位");
                                        }

                                        //移库任务明细表
                                        var logisticsTask = new LogisticsTaskEntity()
                                        {
                                            WhseId = outSide.WhseId,
                                            AreaId = outSide.AreaId,
                                            LogisticsDevice = taskEntity.LogisticsDevice,
                                            Lpn = outSide.Lpn,
                                            ContainerType = inventory.ContainerType,
                                            SourceOrder = (taskEntity.LogisticsDevice == LogisticsDevice.STACKER ? OrderPrefix.STACKER_ORDER.ToInt() : OrderPrefix.SHUTTLE_ORDER.ToInt()).ToString() + $"{IdHelper.NextId()}",
                                            LogisticsType = LogisticsType.RELOCATION, //表示为移库任务
                                            Group = (1).ToString(),
                                            GroupPriority = 0,
                                            Priority = 30,
                                            DoDevice = taskEntity.DoDevice,
                                            LocFrom = outSide.Id,
                                            LocTo = emptyPlace.Id,
                                            LocMiddle = "",
                                            LocEnd = "",
                                            LogisticsStatus = LogisticsStatus.New,
                                            StartTime = DateTimeHelper.DefaultTime,
                                            FinishTime = DateTimeHelper.DefaultTime,
                                            Enabled = Enabled.Enable,
                                        };
                                        //写入任务明细表；
                                        await _repository.AddAsync(logisticsTask, unitWork);

                                        //更新外侧储位占用状态
                                        outSide.TakeUpType = TakeUpType.Relocation;
                                        // The new task is a RELOCATION from the outside slot to
                                        // the empty slot with status New, the same device and
                                        // DoDevice, and a SourceOrder made of the stacker or
                                        // shuttle order prefix (chosen by the original task's
                                        // device) plus a new id. Saving it and marking the outside
                                        // slot as Relocation both go through this unit of work, so
                                        // neither is persisted until the Commit that follows WCS
                                        // acceptance.
                                        await _repositoryLocation.UpdateAsync(outSide, unitWork);

                                        //更新目标空储位占用状态
                                        emptyPlace.Lpn = outSide.Lpn;
                                        // Setting the empty slot's Lpn to the moving pallet and
                                        // its occupation to Relocation reserves it, so it no
                                        // longer looks empty once the unit of work commits.
                                        emptyPlace.TakeUpType = TakeUpType.Relocation;
                                        await _repositoryLocation.UpdateAsync(emptyPlace, unitWork);

                                        // The WCS URL is looked up by configuration name for the
                                        // new task's area. If the lookup fails, the method returns
                                        // before Commit, so the task and both slot updates queued
                                        // in the unit of work are not committed.
                                        var interfaceResult = _utils.GetInterfaceConfigurationUrl("堆垛机任务下发", logisticsTask.AreaId);
                                        string interfaceUrl = string.Empty;
                                        if (interfaceResult.Successful)
                                            interfaceUrl = interfaceResult.Data;
                                        else
                                            return ResultModel.Failed(interfaceResult.Msg);

                                        //将储位起始坐标值格式为：巷道-列-层；原始数据为：010102
                                        var outLoctionSite = outSide.LocationCode.Substring(0, 2).TrimStart('0') + "-" + outSide.LocationCode.Substring(2, 2).TrimStart('0') + "-" + outSide.LocationCode.Substring(4, 2).TrimStart('0');
                                        //将储位起始坐标值格式为：巷道-列-层；原始数据为：010102
                                        var emptyPlaceSite = emptyPlace.LocationCode.Substring(0, 2).TrimStart('0') + "-" + emptyPlace.LocationCode.Substring(2, 2).TrimStart('0') + "-" + emptyPlace.LocationCode.Substring(4, 2).TrimStart('0');

                                        // posCode and targetPos use the dash form built above,
                                        // where each two-character part loses its leading zeros.
                                        // For example "120305" becomes "12-3-5", and a part of
                                        // "00" becomes empty, as in "000102" giving "-1-2". In
                                        // this branch channelCode is the task's DoDevice value
                                        // itself. The task is sent as a PICK_TASK in the EXECUTING
                                        // state.
                                        var request = new SendStackerTaskModel
                                        {
                                            reqSource = "WMS",
                                            taskId = logisticsTask.Id.ToString(),
                                            refTaskId = string.Empty,
                                            containerCode = outSide.Lpn,
                                            containerType = inventory.ContainerType,
                                            taskState = TaskState.TASK_EXECUTING.ToInt().ToString(),
                                            posCode = outLoctionSite,
                                            channelCode = taskEntity.DoDevice.ToString(),
                                            targetPos = emptyPlaceSite,
                                            taskType = TaskType.PICK_TASK.ToInt().ToString(),
                                            priorityLevel = "30",
                                            wareHouse = taskEntity.AreaId.ToString()
                                        };

                                        // The request is serialized with Newtonsoft using the
                                        // model's property names as declared, so the JSON keys are
                                        // the lower-case names above.
                                        string jsonContent = JsonConvert.SerializeObject(request);

                                        // 调用WCS接口
                                        HttpItemModel httpItem = new HttpItemModel
                                        {
                                            URL = interfaceUrl,
                                            Encoding = Encoding.UTF8,
                                            PostEncoding = Encoding.UTF8,
                                            Method = "post",
                                            ContentType = "application/json",
                                            Postdata = jsonContent,
                                            Timeout = 6000
                                        };
                                        // The call is made synchronously through HttpHelper. Only
                                        // an HTTP 200 status counts as reaching WCS. Any other
                                        // status is reported with the response body.
                                        HttpHelper helper = new HttpHelper();
                                        var response = helper.HttpPost(httpItem);
                                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                        {
                                            string responseContent = response.Html;
                                            // The body is parsed as a WcsResponseModel. Only code
                                            // "1" is treated as acceptance, and any other code is
                                            // reported using WCS's msg.
                                            var wcsResult = JsonConvert.DeserializeObject<WcsResponseModel>(responseContent);
                                            if (wcsResult.code == "1")
                                            {
                                                // This is the only Commit in the outbound branch, so
                                                // the relocation task and both slot reservations are
                                                // saved only when WCS has accepted the move.
                                                unitWork.Commit();
                                                _logger.LogError("任务号" + logisticsTask.Id + "移库任务下发成功");
                                                // Even after a successful dispatch the caller
                                                // receives a Failed result whose message says a
                                                // relocation was issued. The outbound task itself is
                                                // not updated here.
                                                return ResultModel.Failed($"当前出库任务无法执行，已下发移库任务");
                                            }
                                            else
                                            {
                                                // WCS refused the move. The unit of work is left
                                                // without Commit, so the relocation task and slot
                                                // reservations are not saved.
                                                _logger.LogError("任务号" + logisticsTask.Id + "移库任务下发失败" + wcsResult.msg);
                                                return ResultModel.Failed($"移库任务下发失败：{wcsResult.msg}");
                                            }
                                        }
                                        else
                                        {
                                            // A non-200 response also leaves the unit of work
                                            // uncommitted, and the raw response body is passed
                                            // back in the message.
                                            _logger.LogError("任务号" + logisticsTask.Id + "移库任务下发失败：" + response.Html);
                                            return ResultModel.Failed($"移库任务下发失败：{response.Html}");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An outbound task that starts from an outside slot has nothing in
                            // front of it and executes directly.
                            taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                            taskEntity.StartTime = DateTime.Now;
                            await _repository.UpdateAsync(taskEntity);
                        }
                        // Every path of the outbound case that does not return ends here with the
                        // task marked executed.
                        break;
                    //4.1.3、盘点补货或者盘点空货任务拣货接口
                    case LogisticsType.INVENTORY:
                        // Inventory tasks repeat the outbound outside-slot check, but the query
                        // also requires the outside slot to be Enabled. A disabled outside slot is
                        // therefore treated the same as having no outside slot.
                        if (fromLocation.InsideOrOutside == InsideOrOutside.Inside)
                        {
                            //查找起始储位的外侧储位信息
                            var outSideLocation = (await _repositoryLocation.QueryAll(new LocationQueryModel
                            {
                                ZoneId = fromLocation.ZoneId,
                                LocationType = fromLocation.LocationType,
                                Group = fromLocation.Group,
                                InsideOrOutside = InsideOrOutside.Outside,
                                Column = fromLocation.Column,
                                Layer = fromLocation.Layer,
                                Enabled = Enabled.Enable
                            })).FirstOrDefault();

                            // There is no enabled outside partner, so the inventory task executes.
                            if (outSideLocation == null)
                            {
                                taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                taskEntity.StartTime = DateTime.Now;
                                await _repository.UpdateAsync(taskEntity);
                            }
                            //外侧储位没有任务且无货
                            else if (outSideLocation.Lpn == "" && outSideLocation.TakeUpType == TakeUpType.Without)
                            {
                                // The outside slot is empty and unoccupied, so the inventory task
                                // executes.
                                taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                taskEntity.StartTime = DateTime.Now;
                                await _repository.UpdateAsync(taskEntity);
                            }
                            else if (outSideLocation.TakeUpType != TakeUpType.Without)
                            {
                                // Unlike the outbound case, every occupation type gets one message
                                // that includes the occupation description.
                                return ResultModel.Failed($"该储位的外层储位 {outSideLocation.LocationCode}-{outSideLocation.TakeUpTypeDesc}");
                            }
                            else if (outSideLocation.Lpn != "" && outSideLocation.TakeUpType == TakeUpType.Without)
                            {
                                // The outside slot holds a pallet but has no task, so it must be
                                // relocated first. The empty-slot search here also takes the SKU
                                // into account.
                                using (var unitWork = _dbContext.NewUnitOfWork())
                                {
                                    //获取外侧储位的库存信息
                                    var inventoryFirst = (await _repositoryInventory.Find(m => m.LocId == outSideLocation.Id).ToListAsync()).FirstOrDefault();

                                    // The search starts from the outside slot's zone and lane. SKU
                                    // filters are added below.
                                    var emptyQuery = new LocationQueryModel();
                                    emptyQuery.ZoneId = outSideLocation.ZoneId;
                                    emptyQuery.Lane = outSideLocation.Lane;

                                    // SKU master data is looked up by the Sku of the first
                                    // inventory row on the outside slot, and only enabled records
                                    // match.
                                    var skuMasterData = await _skuMasterDataRepository.Find(t => t.Sku == inventoryFirst.Sku && t.Enabled == Enabled.Enable).FirstAsync();
                                    // For an unknown or non-special SKU, the search asks for
                                    // non-special slots that allow consolidation.
                                    if (skuMasterData == null || skuMasterData.Special == YesOrNo.No)
                                    {
                                        emptyQuery.Special = YesOrNo.No;
                                        emptyQuery.AllowConsolidation = YesOrNo.Yes;
                                    }
                                    else
                                    {
                                        // For a special SKU, the search is limited to slots
                                        // matching its Sku, SkuGroup, ProductGroup and its own
                                        // consolidation setting.
                                        emptyQuery.Special = skuMasterData.Special;
                                        emptyQuery.Sku = skuMasterData.Sku;
                                        emptyQuery.SkuGroup = skuMasterData.SkuGroup;
                                        emptyQuery.ProductGroup = skuMasterData.ProductGroup;
                                        emptyQuery.AllowConsolidation = skuMasterData.AllowConsolidation;
                                    }

                                    // A null result means no slot fits the zone, lane and SKU
                                    // filters.
                                    var emptyPlace = _repositoryLocation.QueryEmptyLocation(emptyQuery);
                                    if (emptyPlace == null)
                                    {
                                        return ResultModel.Failed($"当前出库储位对应的外层储位{outSideLocation.LocationCode}需移库，但未找到可移库的空储位");
                                    }

                                    //移库任务明细表
                                    var logisticsTask = new LogisticsTaskEntity()
                                    {
                                        WhseId = outSideLocation.WhseId,
                                        AreaId = outSideLocation.AreaId,
                                        LogisticsDevice = taskEntity.LogisticsDevice,
                                        Lpn = outSideLocation.Lpn,
                                        ContainerType = inventoryFirst.ContainerType,
                                        SourceOrder = OrderPrefix.STACKER_ORDER.ToInt().ToString() + $"{IdHelper.NextId()}",
                                        LogisticsType = LogisticsType.RELOCATION, //表示为移库任务
                                        Group = (1).ToString(),
                                        GroupPriority = 0,
                                        Priority = 30,
                                        DoDevice = taskEntity.DoDevice,
                                        LocFrom = outSideLocation.Id,
                                        LocTo = emptyPlace.Id,
                                        LocMiddle = "",
                                        LocEnd = "",
                                        LogisticsStatus = LogisticsStatus.New,
                                        StartTime = DateTimeHelper.DefaultTime,
                                        FinishTime = DateTimeHelper.DefaultTime,
                                        Enabled = Enabled.Enable,
                                        ReceiptLot = inventoryFirst.ReceiptLot
                                    };

                                    //保存移库任务
                                    await _repository.AddAsync(logisticsTask, unitWork);

                                    //更新外侧储位为任务中
                                    outSideLocation.TakeUpType = TakeUpType.Relocation;
                                    // The task built above differs from the outbound one in two
                                    // ways: SourceOrder always uses the stacker order prefix, and
                                    // ReceiptLot is copied from the inventory row. The outside
                                    // slot is marked Relocation in the same unit of work.
                                    await _repositoryLocation.UpdateAsync(outSideLocation, unitWork);

                                    //占用目标空储位
                                    int res = await _repositoryLocation.Find(m => m.Id == emptyPlace.Id && m.Enabled == Enabled.Enable && (m.Lpn == "" || m.Lpn == null) && m.TakeUpType == TakeUpType.Without)
                                        .UseUow(unitWork)
                                        .UpdateWithAffectedNumAsync(u => new LocationEntity
                                        {
                                            Lpn = outSideLocation.Lpn,
                                            TakeUpType = TakeUpType.Relocation,
                                            IsEmpty = YesOrNo.No,
                                            Sku = outSideLocation.Sku
                                        });
                                    // The empty slot is claimed with a conditional update that
                                    // matches only while it is still enabled, has an empty or null
                                    // Lpn, and is Without. For example, if the slot gained a
                                    // pallet after the search, 0 rows change, and the method
                                    // returns before Commit, so the new task and outside-slot
                                    // update are not committed.
                                    if (res == 0)
                                    {
                                        return ResultModel.Failed($"更新储位占用失败");
                                    }

                                    // Here Commit happens before the WCS call. From this point the
                                    // relocation task (status New) and both slot reservations stay
                                    // saved even if the URL lookup, the device lookup or the HTTP
                                    // call fails.
                                    unitWork.Commit();

                                    // A failed URL lookup returns after Commit, leaving the
                                    // committed relocation task in status New.
                                    var interfaceResult = _utils.GetInterfaceConfigurationUrl("堆垛机任务下发", logisticsTask.AreaId);
                                    string interfaceUrl = string.Empty;
                                    if (interfaceResult.Successful)
                                        interfaceUrl = interfaceResult.Data;
                                    else
                                        return ResultModel.Failed(interfaceResult.Msg);

                                    //将储位起始坐标值格式为：巷道-列-层；原始数据为：010102
                                    var outLoctionSite = outSideLocation.LocationCode.Substring(0, 2).TrimStart('0') + "-" + outSideLocation.LocationCode.Substring(2, 2).TrimStart('0') + "-" + outSideLocation.LocationCode.Substring(4, 2).TrimStart('0');
                                    //将储位起始坐标值格式为：巷道-列-层；原始数据为：010102
                                    var emptyPlaceSite = emptyPlace.LocationCode.Substring(0, 2).TrimStart('0') + "-" + emptyPlace.LocationCode.Substring(2, 2).TrimStart('0') + "-" + emptyPlace.LocationCode.Substring(4, 2).TrimStart('0');

                                    // The executing device record is loaded by DoDevice parsed to
                                    // a long. Its Lane, not the DoDevice id, is sent as
                                    // channelCode in this branch.
                                    var doDevice = await _facilityRepository.GetAsync(logisticsTask.DoDevice.ToLong());
                                    if (doDevice == null)
                                    {
                                        return ResultModel.Failed($"未找到对应执行设备");
                                    }

                                    var request = new SendStackerTaskModel
                                    {
                                        reqSource = "WMS",
                                        taskId = logisticsTask.Id.ToString(),
                                        refTaskId = string.Empty,
                                        containerCode = outSideLocation.Lpn,
                                        containerType = inventoryFirst.ContainerType,
                                        taskState = TaskState.TASK_EXECUTING.ToInt().ToString(), //目前默认为都可以执行
                                        posCode = outLoctionSite,
                                        channelCode = doDevice.Lane.ToString(),
                                        targetPos = emptyPlaceSite,
                                        taskType = TaskType.PICK_TASK.ToInt().ToString(),
                                        priorityLevel = "30",
                                        wareHouse = taskEntity.AreaId.ToString()
                                    };

                                    string jsonContent = JsonConvert.SerializeObject(request);

                                    // 调用WCS接口
                                    HttpItemModel httpItem = new HttpItemModel
                                    {
                                        URL = interfaceUrl,
                                        Encoding = Encoding.UTF8,
                                        PostEncoding = Encoding.UTF8,
                                        Method = "post",
                                        ContentType = "application/json",
                                        Postdata = jsonContent,
                                        Timeout = 6000,
                                        Accept = "*/*"
                                    };
                                    HttpHelper helper = new HttpHelper();
                                    var response = helper.HttpPost(httpItem);
                                    // As in the outbound branch, only HTTP 200 with code "1" in
                                    // the parsed body counts as accepted by WCS.
                                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        string responseContent = response.Html;
                                        var wcsResult = JsonConvert.DeserializeObject<WcsResponseModel>(responseContent);
                                        if (wcsResult.code == "1")
                                        {
                                            //修改任务状态为下发中
                                            logisticsTask.LogisticsStatus = LogisticsStatus.MovingToWCS;
                                            // On acceptance, the committed relocation task is
                                            // moved to MovingToWCS. This update is made without
                                            // the unit of work, which has already been committed.
                                            await _repository.UpdateAsync(logisticsTask);

                                            _logger.LogError("任务号" + logisticsTask.Id + "移库任务下发成功");
                                            // The inventory task keeps its status and the caller
                                            // receives a Failed result saying a relocation was
                                            // issued.
                                            return ResultModel.Failed($"当前出库任务无法执行，已下发移库任务");
                                        }
                                        else
                                        {
                                            _logger.LogError("任务号" + logisticsTask.Id + "移库任务下发失败" + wcsResult.msg);
                                            // WCS refused the move. The relocation task was
                                            // already committed and stays in status New with its
                                            // slot reservations.
                                            return ResultModel.Failed($"移库任务下发失败：{wcsResult.msg}");
                                        }
                                    }
                                    else
                                    {
                                        _logger.LogError("任务号" + logisticsTask.Id + "移库任务下发失败：" + response.Html);
                                        // A non-200 response leaves the same committed New task
                                        // and reservations in place, and the body is returned in
                                        // the message.
                                        return ResultModel.Failed($"移库任务下发失败：{response.Html}");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An inventory task that starts from an outside slot executes
                            // directly.
                            taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                            taskEntity.StartTime = DateTime.Now;
                            await _repository.UpdateAsync(taskEntity);
                        }
                        break;
                    //4.1.4、入库或回库任务，检查目标储位
                    case LogisticsType.RAWORDER:
                    // Inbound and return tasks share this logic, which checks the target slot
                    // instead of the start slot.
                    case LogisticsType.RETURNORDER:
                        // The target is an outside slot, which is reachable, so only its own
                        // contents are checked before looking at its inside partners.
                        if (toLocation.InsideOrOutside == InsideOrOutside.Outside)
                        {
                            // A target that already holds a pallet passes only when that pallet's
                            // Lpn equals the container the device reported. In that case its
                            // occupation type is not checked.
                            if (toLocation.Lpn != string.Empty) //目标储位下有货
                            {
                                if (toLocation.Lpn != model.containerCode)
                                {
                                    return ResultModel.Failed($"目标储位占用条码【{toLocation.Lpn}】和上报条码【{model.containerCode}】不一致");
                                }
                            }

                            // An empty target that is still occupied, for example reserved by some
                            // other task, is refused.
                            if (toLocation.Lpn == string.Empty && toLocation.TakeUpType != TakeUpType.Without)
                            {
                                return ResultModel.Failed($"目标储位无货有任务");
                            }

                            //查找目标储位对应的内侧储位信息
                            var insideLocations = await _repositoryLocation.QueryAll(new LocationQueryModel
                            {
                                ZoneId = toLocation.ZoneId,
                                LocationType = toLocation.LocationType,
                                Group = toLocation.Group,
                                InsideOrOutside = InsideOrOutside.Inside,
                                Column = toLocation.Column,
                                Layer = toLocation.Layer,
                                Enabled = Enabled.Enable
                            });

                            // The inside partners share the target's zone, location type, group,
                            // column and layer and must be enabled. When there are none, the task
                            // executes directly.
                            if (insideLocations.Count > 0)
                            {
                                //依次寻找可用的空储位
                                var emptyLocationFound = FindInsideEmptyLocations(toLocation, insideLocations);

                                // When FindInsideEmptyLocations returns at least one slot, the
                                // task gets MoveFlag Yes before being executed. Otherwise it
                                // executes without the flag, so MoveFlag is the only difference
                                // between the two paths.
                                if (emptyLocationFound.Count > 0)
                                {
                                    taskEntity.MoveFlag = YesOrNo.Yes;
                                    taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                    taskEntity.StartTime = DateTime.Now;
                                    await _repository.UpdateAsync(taskEntity);
                                }
                                else
                                {
                                    taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                    taskEntity.StartTime = DateTime.Now;
                                    await _repository.UpdateAsync(taskEntity);
                                }
                            }
                            else //不存在内侧储位，直接执行
                            {
                                // There is no enabled inside partner behind this outside target,
                                // so the task executes.
                                taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                taskEntity.StartTime = DateTime.Now;
                                await _repository.UpdateAsync(taskEntity);
                            }
                        }
                        else
                        {
                            // For an inside target, the same Lpn match and empty-but-occupied
                            // checks run first.
                            if (toLocation.Lpn != string.Empty) //目标储位下有货
                            {
                                if (toLocation.Lpn != model.containerCode)
                                {
                                    return ResultModel.Failed($"目标储位占用条码【{toLocation.Lpn}】和上报条码【{model.containerCode}】不一致");
                                }
                            }

                            if (toLocation.Lpn == string.Empty && toLocation.TakeUpType != TakeUpType.Without)
                            {
                                // An empty inside target that is already occupied by a task is
                                // refused.
                                return ResultModel.Failed($"目标储位无货有任务");
                            }
                            else
                            {
                                //查找目标储位的外侧储位信息
                                var outSideLocation = (await _repositoryLocation.QueryAll(new LocationQueryModel
                                {
                                    ZoneId = toLocation.ZoneId,
                                    LocationType = toLocation.LocationType,
                                    Group = toLocation.Group,
                                    InsideOrOutside = InsideOrOutside.Outside,
                                    Column = toLocation.Column,
                                    Layer = toLocation.Layer
                                })).FirstOrDefault();

                                // The outside partner of an inside target is looked up without an
                                // Enabled filter. When there is no partner, nothing blocks the
                                // target and the task executes.
                                if (outSideLocation == null)
                                {
                                    taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                    taskEntity.StartTime = DateTime.Now;
                                    await _repository.UpdateAsync(taskEntity);
                                }
                                else if (outSideLocation.Lpn != "" || outSideLocation.TakeUpType != TakeUpType.Without)
                                {
                                    // The outside slot must be both empty and unoccupied. For
                                    // example, an outside slot with Lpn "" but occupation
                                    // Relocation still fails here.
                                    return ResultModel.Failed($"目标储位对应的外层储位有货或有任务");
                                }
                                //外侧储位无货且没有任务
                                else if (outSideLocation.Lpn == "" && outSideLocation.TakeUpType == TakeUpType.Without)
                                {
                                    // This is the only case left after the check above: the
                                    // outside slot is empty and free, so the task executes.
                                    taskEntity.LogisticsStatus = LogisticsStatus.IsExecuted;
                                    taskEntity.StartTime = DateTime.Now;
                                    await _repository.UpdateAsync(taskEntity);
                                }
                            }
                        }
                        break;
                }
                // This point is reached by every branch that marked the task executed, and by task
                // types that no case handles.
                return ResultModel.Success();
            }
            catch (Exception ex)
            {
                // The message contains the exception's full ToString text, including its stack
                // trace.
                return ResultModel.Failed($"堆垛机任务执行申请接口执行异常：{ex}");
            }
        }
    }
}
