/*
 * Manages logistics dispatch tasks. It offers plain query, add, edit, update and soft delete over
 * the task repository, and creates single or batched tasks inside a unit of work that the caller
 * either supplies or leaves to the method to create, commit and dispose. Manual completion is
 * forwarded as JSON to a configured HTTP endpoint. Conveyor issuing sends enabled XZ tasks, oldest
 * first, to WCS as station codes and marks them issued. Each WCS status report updates the task
 * and its locations, commits, then re-runs issuing so the next queued task can go out.
 */
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Data.Query.Extend;
using SysaTro.Lib.OSS.Abstractions.Models;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Common.Application;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.LocationService;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptService;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.ContainerMasterData;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.InventoryHold;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.PickingDetail;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.StocktakeDifference;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.TransferDetail;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// LogisticsTaskService
    /// 物流调度任务服务接口的实现类。
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// Each dependency is injected once in the constructor and never reassigned, so the service
        /// holds no per-call state in its fields.
        /// </summary>
        private readonly IMapper _mapper;
        private readonly ILoginInfo _loginInfo;
        private readonly ILogisticsTaskRepository _repository;
        private readonly ILocationRepository _repositoryLocation;
        private readonly IPalletizeRepository _repositoryPalletize;
        private readonly IPalletizeDetailRepository _palletizedetailrepository;
        private readonly IZoneRepository _repositoryZone;
        private readonly IInventoryRepository _repositoryInventory;
        private readonly IInventoryDetailRepository _inventoryDetailRepository;
        private readonly IConfigProvider _configProvider;
        private readonly IReceiptRepository _receiptRepository;
        private readonly IReceiptDetailRepository _receiptDetailRepository;
        private readonly ITransferRepository _transferRepository;
        private readonly ITransferDetailRepository _transferDetailRepository;
        private readonly IPickingRepository _pickingRepository;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;
        private readonly IContainerMasterDataRepository _containerMasterDataRepository;
        private readonly IShipmentRepository _shipmentRepository;
        private readonly IShipmentDetailRepository _shipmentDetailRepository;
        private readonly IFacilityRepository _facilityRepository;
        private readonly IBarcodeInfoRepository _barcodeInfoRepository;
        private readonly ISpecialStorageRepository _specialStorageRepository;
        /// <summary>
        /// Used here only to resolve an interface URL by its configured name for manual task
        /// completion.
        /// </summary>
        private readonly IUtilsService _utils;
        /// <summary>
        /// Issuing and status failures are written through this logger instead of being thrown, so
        /// callers mostly see a success result even when a task was skipped.
        /// </summary>
        private readonly IMessageLogger _messageLogger;
        private readonly ILogger _logger;
        private readonly IReceiptService _receiptService;
        private readonly ILocationService _locationService;
        private readonly IStocktakeDifferenceRepository _repositoryStocktakeDifference;
        private readonly IInventoryHoldRepository _repositoryInventoryHold;
        /// <summary>
        /// Source of a fresh unit of work whenever a caller of BatchCreate, Create or
        /// STDConveyorTaskStatus passes none.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        #region Constructor
        /// <summary>
        /// 构造函数注入
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="repository"></param>
        public LogisticsTaskService(IMapper mapper,
            ILogisticsTaskRepository repository,
            ILocationRepository repositoryLocation,
            IBarcodeInfoRepository barcodeInfoRepository,
            ISpecialStorageRepository specialStorageRepository,
            IPalletizeRepository repositoryPalletize,
            IPalletizeDetailRepository palletizedetailrepository,
            IZoneRepository repositoryZone,
            IUtilsService utils,
            ITransferRepository transferRepository,
            ITransferDetailRepository transferDetailRepository,
            IInventoryRepository repositoryInventory,
            IInventoryDetailRepository inventoryDetailRepository,
            IConfigProvider configProvider,
            IReceiptRepository receiptRepository,
            IMessageLogger messageLogger,
            IReceiptDetailRepository receiptDetailRepository,
            IPickingRepository pickingRepository,
            ISkuMasterDataRepository skuMasterDataRepository,
            ILoginInfo loginInfo,
            IContainerMasterDataRepository containerMasterDataRepository,
            IShipmentRepository shipmentRepository,
            IShipmentDetailRepository shipmentDetailRepository,
            IReceiptService receiptService,
            IFacilityRepository facilityRepository,
            IInventoryHoldRepository repositoryInventoryHold,
            IStocktakeDifferenceRepository repositoryStocktakeDifference,
            ILogger<LogisticsTaskService> logger,
            WmsDbContext dbContext,
            ILocationService locationService
           )
        {
            _mapper = mapper;
            _loginInfo = loginInfo;
            _repository = repository;
            _repositoryLocation = repositoryLocation;
            _repositoryPalletize = repositoryPalletize;
            _palletizedetailrepository = palletizedetailrepository;
            _repositoryZone = repositoryZone;
            _repositoryInventory = repositoryInventory;
            _inventoryDetailRepository = inventoryDetailRepository;
            _configProvider = configProvider;
            _receiptRepository = receiptRepository;
            _receiptDetailRepository = receiptDetailRepository;
            _pickingRepository = pickingRepository;
            _skuMasterDataRepository = skuMasterDataRepository;
            _containerMasterDataRepository = containerMasterDataRepository;
            _shipmentRepository = shipmentRepository;
            _shipmentDetailRepository = shipmentDetailRepository;
            _facilityRepository = facilityRepository;
            _barcodeInfoRepository = barcodeInfoRepository;
            _specialStorageRepository = specialStorageRepository;
            _transferRepository = transferRepository;
            _transferDetailRepository = transferDetailRepository;
            _utils = utils;
            _messageLogger = messageLogger;
            _logger = logger;
            _receiptService = receiptService;
            _repositoryInventoryHold = repositoryInventoryHold;
            _repositoryStocktakeDifference = repositoryStocktakeDifference;
            _dbContext = dbContext;
            _locationService = locationService;
        }
        #endregion Constructor

        #region Query 查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Query(LogisticsTaskQueryModel model)
        {
            // Initializer members run in order, so Total reads model.TotalCount only after the
            // awaited repository query has completed.
            var result = new QueryResultModel<LogisticsTaskEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }
        #endregion Query 查询

        #region Add 增加
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(LogisticsTaskAddModel model)
        {
            // The mapped entity is built before the duplicate check but is discarded when a
            // matching task already exists.
            var entity = _mapper.Map<LogisticsTaskEntity>(model);

            // A task counts as a duplicate when another task has the same LocFrom, LocTo and
            // LogisticsType, has a status below TaskFinished, and is not on the XZ device. For
            // example, an unfinished AGV task from 10 to 20 of the same type blocks a second
            // request, but an XZ task on that route does not. The incoming model's device plays no
            // part in the match.
            bool change = await _repository.ExistsAsync(m => m.LocFrom == model.LocFrom && m.LocTo == model.LocTo && m.LogisticsType == model.LogisticsType && m.LogisticsStatus < LogisticsStatus.TaskFinished && m.LogisticsDevice != LogisticsDevice.XZ);

            // A duplicate is reported as success with nothing inserted, so callers cannot tell a
            // skipped add from a real one.
            if (change) return ResultModel.Success();

            var result = await _repository.AddAsync(entity);

            return ResultModel.Result(result);
        }
        #endregion Add 增加

        #region Delete 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;

            // The row is soft-deleted, so it stays in storage and only its deletion flag changes.
            var result = await _repository.SoftDeleteAsync(id);

            return ResultModel.Result(result);
        }
        #endregion Delete 删除

        #region Edit 编辑
        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;

            // Returns the stored task mapped to the update model, ready to be edited and passed
            // back to Update.
            var model = _mapper.Map<LogisticsTaskUpdateModel>(entity);

            return ResultModel.Success(model);
        }
        #endregion Edit 编辑

        #region Update 更新
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(LogisticsTaskUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // The status check below reads the stored status; the model is mapped onto the
            // entity after it.
            //任务撤销
            if (model.LogisticsStatus == LogisticsStatus.MissionExecutionFailed 
                || model.LogisticsStatus == LogisticsStatus.TaskIdleFailed 
                || model.LogisticsStatus == LogisticsStatus.TaskCancel)
            {
                //添加判断任务状态
                if (entity.LogisticsStatus == LogisticsStatus.TaskNotStarted
                    || entity.LogisticsStatus == LogisticsStatus.TaskWaitting
                    || entity.LogisticsStatus == LogisticsStatus.TaskIssued)
                {
                    // CancelTask runs only when a failure or cancel status is requested and the
                    // stored task is still not started, waiting or issued. A task already running
                    // or finished is just overwritten by the mapping below without being
                    // cancelled.
                    await CancelTask(entity);
                }
            }
            // Mapping after the cancel call means the model's values, including the new status,
            // replace whatever CancelTask left on the entity before it is saved.
            _mapper.Map(model, entity);
            
            var result = await _repository.UpdateAsync(entity);

            return ResultModel.Result(result);
        }
        #endregion Update 更新

        #region BatchCreate 批次任务创建
        public async Task<IResultModel> BatchCreate(BatchLogisticsTaskCreateModel model,IUnitOfWork uow = null)
        { 
            var result = true;
            var group = string.Empty;
            // hasTran true means the caller owns the unit of work. In that case this method never
            // commits or disposes it, and the caller must commit.
            bool hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            // This check runs after the unit of work is created, so an empty header returns with
            // that new unit of work left uncommitted and disposed.
            if (model.BatchLogisticsTaskHeader == null)
            {
                if (!hasTran) uow.Dispose();
                return ResultModel.Failed("批次调度任务创建报文异常");
            }
            try
            {
                var batchLogisticsTasks = _mapper.Map<IEnumerable<LogisticsTaskEntity>>(model.BatchLogisticsTaskHeader.BatchLogisticsTasks).ToList();
                // If any task in the batch has no Group, a new id overwrites Group on every task
                // in the batch, including those that had one. For example, with three tasks of
                // which one has a null Group, all three end up sharing one new id. When every task
                // has a Group, the given values are kept.
                if (model.BatchLogisticsTaskHeader.BatchLogisticsTasks.Exists(m => m.Group.IsNull()))
                {
                    group = IdHelper.NextId().ToString();
                    foreach (var taskEntity in batchLogisticsTasks)
                    {
                        taskEntity.Group = group;
                    }
                }
                // All tasks go in through one AddAsync call on the same unit of work, so they are
                // committed together or not at all.
                result = result && await _repository.AddAsync(batchLogisticsTasks,uow);
                if (!hasTran)
                {
                    // An own unit of work is committed only when the insert succeeded. On failure
                    // it is disposed in finally without a commit.
                    if(result) uow.Commit();
                }
                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                result = false;
                // The full exception text, stack trace included, goes back in the failure message,
                // and a caller-supplied unit of work is left for the caller to handle.
                return ResultModel.Failed("批次调度任务创建执行异常=>"+ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    // Disposal happens on every exit path except the early header check, which
                    // disposes by itself before the try.
                    uow.Dispose();
                }
            }
        }
        #endregion BatchCreate 批次任务创建

        #region Create 任务日志创建
        /// <summary>
        /// Same unit-of-work rules as BatchCreate, but for one header mapped to a single task, with
        /// no Group handling.
        /// </summary>
        public async Task<IResultModel> Create(LogisticsTaskCreateModel model,IUnitOfWork uow = null)
        {
            var result = true;
            bool hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            if (model.LogisticsTaskHeader == null)
            {
                if (!hasTran) uow.Dispose();
                return ResultModel.Failed("调度任务创建报文异常");
            }
            try
            {
                var header = _mapper.Map<LogisticsTaskEntity>(model.LogisticsTaskHeader);

                result = result && await _repository.AddAsync(header, uow);
                if (!hasTran)
                {
                    // Only an internally created unit of work is committed here. A caller-supplied
                    // one still needs its owner's commit.
                    if (result) uow.Commit();
                }
                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                result = false;
                return ResultModel.Failed("调度任务创建执行异常=>" + ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }
        #endregion Create 任务创建

        #region TaskManual 手动完成输送线任务
        public async Task<IResultModel> TaskManual(LogisticsTaskUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
           
            // The endpoint URL is looked up by configured interface name. If it cannot be
            // resolved, the lookup's message is returned and no request is sent.
            var result = _utils.GetInterfaceConfigurationUrl("手动完成任务", 0);

            string url = string.Empty;

            if (result.Successful)
            {
                url = result.Data;
            }
            else
            {
                return ResultModel.Failed(result.Msg);
            }

            // The whole stored entity, not the incoming model, is serialized as the request body,
            // so any unsaved edits in the model are not sent.
            var json = JsonConvert.SerializeObject(entity);
            HttpItemModel itemin = new HttpItemModel
            {
                URL = url,
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                Postdata = json,
                Timeout = 5000,
            };
            HttpHelper ht = new HttpHelper();
            HttpResultModel httpResult = ht.HttpPost(itemin);
            // Only an HTTP 200 response is parsed. Any other status returns the raw response body
            // as the failure text.
            if (httpResult.StatusCode == HttpStatusCode.OK)
            {
                string html = httpResult.Html;
                var resu = JObject.Parse(html);
                var code = resu["code"];
                var msg = resu["msg"];
                // The endpoint signals success with a code field whose text is "1". Any other code
                // returns its msg field as the failure.
                if (code.ToString() == "1")
                {
                    return ResultModel.Success();
                }
                else
                {
                   return ResultModel.Failed("异常：" + msg.ToString());
                }
            }
            else
            {
                return ResultModel.Failed("异常：" + httpResult.Html);
            }
        }
        #endregion


        #region STDConveyorTask
        /// <summary>
        /// 输送线任务接口
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDConveyorTask(ConveyorModel model, bool IsIssue = true)
        {
            // IsIssue true runs an issue pass for model.RefTaskId. False treats
            // ConveyorModelMessage as a JSON status report from WCS and applies it.
            if (IsIssue)
            {
                return await STDIssueConveyorTask(model.RefTaskId);

            }
            else
            {
                return await STDConveyorTaskStatus(model.ConveyorModelMessage.ToObject<ConveyorStatusModel>());
            }
        }
        #endregion STDConveyorTask

        /// <summary>
        /// 下发输送线任务接口
        /// </summary>
        /// <param name="RefTaskId"></param>
        public async Task<IResultModel> STDIssueConveyorTask(string RefTaskId = "")
        {
            #region 主动下发
            try
            {
                #region 输送线主动下发
                var model = new LogisticsTaskQueryModel();
                // With a RefTaskId, only XZ tasks carrying that reference are selected, whatever
                // their status. Without one, every enabled XZ task that has not started is
                // selected.
                if (!string.IsNullOrEmpty(RefTaskId))
                {
                    model.RefTaskId = RefTaskId;
                    model.LogisticsDevice = LogisticsDevice.XZ;
                    model.Enabled = Enabled.Enable;
                }
                else
                {
                    model.LogisticsStatus = LogisticsStatus.TaskNotStarted;
                    model.Enabled = Enabled.Enable;
                    model.LogisticsDevice = LogisticsDevice.XZ;
                }
                
                var logistcsTaskList = await _repository.QueryAll(model);
                // Sorting by CreatedTime sends the oldest tasks to WCS first within one pass.
                var taskList = logistcsTaskList.OrderBy(it => it.CreatedTime).ToList();
                if (taskList.Count > 0)
                {
                    foreach (var task in taskList)
                    {
                        // Both locations are needed for their StationCode. If either lookup
                        // misses, the task is logged and left unchanged for a later pass.
                        var startPoint = await _repositoryLocation.GetAsync(task.LocFrom);
                        var endPoint = await _repositoryLocation.GetAsync(task.LocTo);
                        if (startPoint == null)
                        {
                            await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot,
                                task.Id.ToString(), "任务号【" + task.Id.ToString() + "】任务下发失败：起始站点ID【" + task.LocFrom.ToString() + "】找不到站点信息");
                        }
                        else if (endPoint == null)
                        {
                            await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot,
                                task.Id.ToString(), "任务号【" + task.Id.ToString() + "】任务下发失败：目标站点ID【" + task.LocTo.ToString() + "】找不到站点信息");
                        }else
                        // 入库\出库合箱
                        if (task.LogisticsType == LogisticsType.Storage || task.LogisticsType == LogisticsType.TempStorage)
                        {
                            // Storage and temp-storage conveyor tasks depend on the AGV leg in the
                            // same Group. The first returned AGV task must be finished or
                            // idle-failed before this leg is sent. Otherwise nothing happens, and
                            // the task stays not started for the next pass.
                            var groupTaskList = await _repository.Find(m => m.Group == task.Group && m.LogisticsDevice == LogisticsDevice.AGV, true).ToListAsync();
                            //查找最初始的任务
                            var groupTask = groupTaskList.FirstOrDefault();
                            if (groupTask != null && (groupTask.LogisticsStatus == LogisticsStatus.TaskFinished || groupTask.LogisticsStatus == LogisticsStatus.TaskIdleFailed))
                            {
                                    // The task is sent as TaskState.NEW with the station codes
                                    // resolved from its LocFrom and LocTo.
                                    var wcsResult = IssueConveyorToWCS(task, TaskState.NEW, startPoint.StationCode, endPoint.StationCode);
                                    // WCS reports acceptance as code "1". Only then does the task
                                    // become TaskIssued with StartTime set to local time, so a
                                    // later not-started pass skips it.
                                    if (wcsResult.code == "1")
                                    {
                                        task.LogisticsStatus = LogisticsStatus.TaskIssued;
                                        task.StartTime = DateTime.Now;
                                        // A failed status update after WCS has accepted the task
                                        // is only logged. The task stays not started and can be
                                        // sent again on the next pass.
                                        var result = await _repository.UpdateAsync(task);
                                        if (!result)
                                        {
                                            await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(),
                                            "任务号" + task.Id.ToString() +
                                            "更新任务状态为：【" +
                                            LogisticsStatus.TaskIssued.ToDescription() + "】操作失败");
                                        }
                                    }
                                    else
                                    {
                                        await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(),
                                        task.ReceiptLot,
                                        task.Id.ToString(),
                                        "任务号【" + task.Id.ToString() + "】下发失败，WCS返回结果：" + wcsResult.msg);
                                    }
                            }
                        }
                        else
                        {
                            // Every other logistics type is sent at once, without waiting on any
                            // grouped AGV task.
                            var wcsResult = IssueConveyorToWCS(task, TaskState.NEW, startPoint.StationCode, endPoint.StationCode);
                            if (wcsResult.code == "1")
                            {
                                task.LogisticsStatus = LogisticsStatus.TaskIssued;
                                task.StartTime = DateTime.Now;
                                var result = await _repository.UpdateAsync(task);
                                if (!result)
                                {
                                    await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(), task.ReceiptLot, task.Id.ToString(),
                                    "【任务号】" + task.Id.ToString() + "更新任务状态为：【" + LogisticsStatus.TaskIssued.ToDescription()
                                    + "】操作失败");
                                }
                            }
                            else
                            {
                                await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(),
                                    task.ReceiptLot,
                                    task.Id.ToString(),
                                    "【任务号】" + task.Id.ToString() + "下发失败，WCS返回结果：" + wcsResult.msg);
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception ends the whole pass. Tasks after the failing one wait for the next
                // trigger, and the error is logged under RefTaskId.
                await _messageLogger.MessageLog("输送线任务下发执行异常=>", MethodBase.GetCurrentMethod(), RefTaskId, string.Empty,
                   "下发接口执行异常：" + ex?.ToString());
            }
            #endregion
            // The result is success even when tasks were skipped or rejected, so callers must
            // check the message log for failures.
            return ResultModel.Success();
        }

        /// <summary>
        /// 6小车状态更新
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDConveyorTaskStatus(ConveyorStatusModel model, IUnitOfWork uow = null)
        {
            IResultModel<LogisticsTaskEntity> result;

            // hasTran follows the same ownership rule as BatchCreate: only an internally created
            // unit of work is disposed here.
            bool hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            //task重复上报
            if (model.state == TaskState.END && await _repository.ExistsAsync(m => m.Id.ToString() == model.taskNo && m.LogisticsStatus == LogisticsStatus.TaskFinished))
            {
                // An END report for a task already marked finished changes nothing. The unit of
                // work is released and an issue pass runs, so a repeated report still advances the
                // queue.
                if (!hasTran) uow.Dispose();
                return await STDIssueConveyorTask();
            }
            string alarmMsg = model.errorMsg;
            string errorCode = model.errorCode;
            // taskNo is converted before the try block. A null taskNo becomes 0, and a non-numeric
            // one throws FormatException.
            var taskNo = Convert.ToInt64(model.taskNo);
            // The result starts as a failure, so the catch and fall-through paths report failure
            // unless an update succeeds.
            result = ResultModel<LogisticsTaskEntity>.Failed();
            try
            {
                //判断异常
                if (errorCode != null && errorCode != "0")
                {
                    // When ExceptionHandle2 succeeds, the destination location of the returned
                    // task is set to Error on the same connection. When it fails, the failure is
                    // only logged.
                    result = await ExceptionHandle2(taskNo, Convert.ToInt64(model.errorCode), alarmMsg, uow);
                    if (result.Successful)
                        await _locationService.UpdateLocationStatus(new[] { result.Data }.Select(m => m.LocTo).ToList(), LocationStatus.Error, uow.Connection);
                    else
                        await _messageLogger.MessageLog("输送线系统异常上报执行异常=>", MethodBase.GetCurrentMethod(), String.Empty, taskNo.ToString(), "异常任务原因转继常任务失败：" + result.Msg);

                    // The commit here runs whether or not the error handling succeeded. The issue
                    // pass then proceeds, so one faulted task does not hold up the queue.
                    uow.Commit();
                    return await STDIssueConveyorTask();
                }
                var task = await _repository.GetAsync(taskNo);
                //将wcs的小车任务状态->wms物流状态映射
                var currentLogisticsState = TaskStateMapToLogisticsState(model.state);

                // Reports for unknown tasks, reports that map to cancel, and reports for tasks
                // already failed or idle-failed are acknowledged as success without any change.
                // The finally block still disposes an internally created unit of work.
                if (task == null || currentLogisticsState == LogisticsStatus.TaskCancel
                                 || task.LogisticsStatus == LogisticsStatus.MissionExecutionFailed
                                 || task.LogisticsStatus == LogisticsStatus.TaskIdleFailed)
                {
                    return ResultModel.Success();
                }
                result = await UpdateStackleLogisticsStatus(task, currentLogisticsState, uow);
                 // The destination is marked Occupy before the update result is checked, on the
                 // same connection as the status change.
                 await _locationService.UpdateLocationStatus(task.LocTo, LocationStatus.Occupy, uow.Connection);

                if (result.Successful)
                {
                    var dtd = result.Data;
                    // On completion the source location is always freed. The destination is freed
                    // only for non-Storage tasks. For example, a finished storage task from A to B
                    // leaves B Occupy and A Free, while a picking task from B to C frees both.
                    if (dtd.LogisticsStatus.Equals(LogisticsStatus.TaskFinished))
                    {
                        if (task.LogisticsType != LogisticsType.Storage)
                        {
                            await _locationService.UpdateLocationStatus(dtd.LocTo, LocationStatus.Free, uow.Connection);
                        }
                        await _locationService.UpdateLocationStatus(dtd.LocFrom, LocationStatus.Free, uow.Connection);
                    }
                    if (result.Successful)
                    {
                        // Commit happens here and in the error branch above, and it also runs when the uow
                        // came from the caller. A failed update falls through to the final return,
                        // nothing is committed, and the queue is not re-triggered.
                        uow.Commit();
                        
                        return await STDIssueConveyorTask();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and copied into the result, and no commit
                // happens on this path.
                await _messageLogger.MessageLog("卡板堆垛机运行状态上报执行异常=>", MethodBase.GetCurrentMethod(), String.Empty, taskNo.ToString(), "调度任务更新异常异常：" +  ex.Message);
                result.Msg = "调度任务更新异常异常：" + ex.Message;
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }

            // This return is reached only after a failed status update or an exception, so it
            // reports failure with that message.
            return ResultModel.Result(result.Successful, result.Msg);
        }

        #region STD卡板堆垛机堆垛机报文接口
        /// <summary>
        /// 堆垛机任务报文
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDStackerTask(StackerModel model, bool IsIssue = true)
        {
                // Mirrors STDConveyorTask: issuing passes an empty reference, and a status report
                // is parsed from StackerModelMessage into a StackerStatusModel.
                if (IsIssue)
                {
                    return await STDIssueStackerTask("");

                }
                else
                {
                    return await STDUpdateStackerTask(model.StackerModelMessage.ToObject<StackerStatusModel>());
                }
        }
        #endregion
    }
}
