/*
 * Serves inventory records: paged listing with optional per-employee data-permission filtering,
 * single-record add, edit, update and soft delete, Excel export, manual and interface-driven
 * outbound, creation of a header with its detail lines, and bulk changes of hold and QC flags.
 * Reads go straight to the inventory repository. Multi-step writes open a unit of work from the
 * WMS database context, pass it to each write, and commit after the last one. Manual outbound
 * turns one inventory record into a shipment through the shipment service, which also supplies the
 * station list returned by GetOutStation. The two interface methods find an enabled endpoint by
 * name in the WMS config, post the request model as JSON, and treat a reply code of "1" as
 * success.
 */
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Common.Application;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels;
using SysaTro.Module.Wms.Application.InventoryService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentService;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.InventoryService
{
    /// <summary>
    /// 库存（基础数据）服务接口实现
    /// </summary>
    public class InventoryService : IInventoryService
    {
        private readonly IMapper _mapper;
        private readonly IUtilsService _utils;
        private readonly IInventoryRepository _repository;
        private readonly IShipmentService _shipmentService;
        private readonly ILocationRepository _locationRepository;
        private readonly ILoginInfo _loginInfo;
        private readonly IInventoryDetailRepository _inventorydetailrepository;
        private readonly IConfigProvider _configProvider;
        private readonly IExcelHandler _excelHandler;
        /// <summary>
        /// Source of the units of work used by StdInventoryOut, Create and the two bulk flag
        /// methods; reads that happen outside those methods do not use it.
        /// </summary>
        private readonly WmsDbContext _dbContext;
        public InventoryService(IMapper mapper, IInventoryRepository repository, ILocationRepository locationRepository, ILoginInfo loginInfo, IShipmentService shipmentService, IInventoryDetailRepository inventorydetailrepository, IConfigProvider configProvider, IExcelHandler excelHandler, WmsDbContext dbcontext, IUtilsService utils)
        {
            _mapper = mapper;
            _repository = repository;
            _loginInfo = loginInfo;
            _locationRepository = locationRepository;
            _shipmentService = shipmentService;
            _inventorydetailrepository = inventorydetailrepository;
            _configProvider = configProvider;
            _excelHandler = excelHandler;
            _dbContext = dbcontext;
            _utils = utils;
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="model"></param>
        public async Task<IResultModel> Query(InventoryQueryModel model)
        {
            // Total is set separately in each branch, because the two branches take the count from
            // different places.
            var result = new QueryResultModel<InventoryEntity>();
            // 获取 WMS 配置
            var config = _configProvider.Get<WmsConfig>();
            // 根据工序策略配置，过滤有效的策略
            var filterDataPermissions = config.TacticsConfig.Exists(m =>
                m.WorkflowStep == WorkflowStep.过滤数据权限 && m.StepTactics == StepTactics.按员工门权限过滤 &&
                m.Enabled == Enabled.启用);
            // Filtering is on only if at least one tactics entry matches the data-permission step
            // and the employee-door tactic and is enabled. An entry with the same step but
            // disabled does not count.
            if (filterDataPermissions)
            {
                // Paging is turned off so the repository returns every matching row. Paging that
                // happened before filtering would leave short or empty pages once rows the
                // employee may not see are removed.
                model.IsPaging = false;
                result.Rows = await _repository.Query(model);
                // The filtered list is paged here with the caller's page index and size, and the
                // helper's total becomes Total. That total is the filtered count, not the raw
                // query count.
                var (paginatedData, totalRecords) = await _utils.FilterDataPermissions(result.Rows.ToList(), model.Page.Index, model.Page.Size);
                result.Rows = paginatedData;
                result.Total = totalRecords;
            }
            else
            {
                result.Rows = await _repository.Query(model);
                // The repository query is expected to fill model.TotalCount, so the count is read
                // from the model after the call.
                result.Total = model.TotalCount;
            }
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public async Task<IResultModel> Add(InventoryAddModel model)
        {
            // No unit of work is used, so the entity is saved on its own and no detail lines are
            // created. Create is the method that builds a header together with its details.
            var entity = _mapper.Map<InventoryEntity>(model);
            // 添加库存
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        public async Task<IResultModel> Delete(long id)
        {
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        public async Task<IResultModel> Edit(long id)
        {
            // Returns the stored record mapped to the update model, so a caller can load it into
            // an edit form and send it back to Update.
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<InventoryUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        public async Task<IResultModel> Update(InventoryUpdateModel model)
        {
            // 获取现有库存信息
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // 更新库存信息
            _mapper.Map<InventoryUpdateModel, InventoryEntity>(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="model"></param>
        public async Task<IResultModel<ExcelExportResultModel>> ExportLocation(InventoryQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();

            // The query runs before the limit check. If the model then reports it is over the
            // export limit, nothing is exported and the message quotes ExportCountLimit.
            var list = await _repository.Query(model);

            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed($"导出数据不能超过{model.ExportCountLimit}条");
            }

            return result.Success(_excelHandler.Export(model.Export, list), "success");
        }

        /// <summary>
        /// 手动出库
        /// </summary>
        /// <param name="model"></param>
        public async Task<IResultModel> StdInventoryOut(StdInventoryOutDto model)
        {
            // Each manual outbound ships a quantity of 1. This value becomes OriginalQty on the
            // single shipment detail.
            var it = 1;
            using (var uow = _dbContext.NewUnitOfWork())
            {
                var stockOutPort = string.Empty;
                // Checks run in this order, each returning before the next: a positive id, the
                // record exists, the record is not frozen. A frozen record never reaches station
                // lookup or shipment creation.
                if (!(model.Id > 0))
                    return ResultModel.Failed($"无效的库存ID");

                var inventoryEntity = await _repository.GetAsync(model.Id);
                if (inventoryEntity == null)
                    return ResultModel.Failed($"找不到库存ID【{model.Id}】对应的库存");

                if (inventoryEntity.HoldFlag == HoldFlag.冻结)
                    return ResultModel.Failed($"库存ID【{model.Id}】对应的库存已冻结");

                // A StationId of 0 means no station was chosen. The first available outbound port
                // becomes the loading place of the shipment.
                if (model.StationId == 0)
                {
                    // Outbound stations are looked up from the inventory's location. This is the
                    // same call GetOutStation uses to fill its option list.
                    var stockOutPortsResult = await _shipmentService.GetStockOutPorts(inventoryEntity.LocId);
                    if (!stockOutPortsResult.Successful)
                        return ResultModel.Failed(stockOutPortsResult.Msg);
                    var firstPort = stockOutPortsResult.Data?.FirstOrDefault();
                    if (firstPort == null)
                        return ResultModel.Failed($"库存ID【{model.Id}】没有可用的出库站点");
                    stockOutPort = firstPort.StationCode;
                }
                else
                {
                    // An explicit StationId is read as a location row, and its StationCode becomes
                    // the loading place. Nothing here checks that this station is one of the
                    // outbound ports for the inventory's location.
                    var stationCode = await _locationRepository.GetAsync(model.StationId);
                    if (stationCode == null)
                        return ResultModel.Failed($"找不到站点ID【{model.StationId}】对应的站点");

                    stockOutPort = stationCode.StationCode;
                }
                try
                {
                    // The shipment header copies warehouse, area, storer and receipt lot from the
                    // inventory record. The receipt lot is used as the external shipment key, so
                    // the shipment can be traced back to its source stock.
                    var shipmentCreateModel = new ShipmentCreateModel();
                    shipmentCreateModel.ShipmentHeader.WhseId = inventoryEntity.WhseId;
                    shipmentCreateModel.ShipmentHeader.AreaId = inventoryEntity.AreaId;
                    shipmentCreateModel.ShipmentHeader.ExternShipmentKey = inventoryEntity.ReceiptLot;
                    shipmentCreateModel.ShipmentHeader.ShipmentType = "20";
                    shipmentCreateModel.ShipmentHeader.StorerKey = inventoryEntity.StorerKey;
                    shipmentCreateModel.ShipmentHeader.MakerName = "WMS";
                    shipmentCreateModel.ShipmentHeader.PlaceOfLoading = stockOutPort;
                    shipmentCreateModel.ShipmentHeader.Executer = "WMS";
                    var shipmentDetail = new ShipmentDetailAddModel()
                    {
                        Sku = inventoryEntity.Sku,
                        SkuName = inventoryEntity.SkuName,
                        Lpn = inventoryEntity.Lpn,
                        Ctn = inventoryEntity.Ctn,
                        OriginalQty = it,
                        ContainerType = inventoryEntity.ContainerType,
                        PackKey = inventoryEntity.Packkey
                    };
                    shipmentCreateModel.ShipmentHeader.Details.Add(shipmentDetail);
                    // The unit of work is passed to the shipment service, so the shipment is
                    // written inside the same transaction that is committed below.
                    var result = await _shipmentService.Create(shipmentCreateModel, uow);
                    if (result.Successful)
                    {
                        // Commit runs only when the shipment service reports success. On failure
                        // or an exception, the using block disposes the unit of work without
                        // calling Commit.
                        uow.Commit();
                        return ResultModel.Success();
                    }
                    else
                        return ResultModel.Failed(result.Msg);
                }
                catch (Exception ex)
                {
                    // The full exception text, including its stack trace, is returned in the
                    // failure message rather than only ex.Message.
                    return ResultModel.Failed("手动出库执行异常：" + ex?.ToString());
                }
            }
        }
        /// <summary>
        /// 手动出库接口可用的站点列表
        /// </summary>
        public async Task<IResultModel> GetOutStation(long inventoryId)
        {
            var inventory = await _repository.GetAsync(inventoryId);
            if (inventory != null)
            {
                // The station Id becomes the option value and the StationCode the label. A caller
                // can pass the chosen value back as StdInventoryOut's StationId.
                var result = await _shipmentService.GetStockOutPorts(inventory.LocId);
                if (!result.Successful)
                    return ResultModel.Failed(result.Msg);

                var all = result.Data;
                var list = all.Select(m => new OptionResultModel()
                {
                    Label = m.StationCode,
                    Value = m.Id
                }).ToList();
                return ResultModel.Success(list);
            }

            return ResultModel.Failed($"无此库存Id{inventoryId}对应的库存信息");
        }
        /// <summary>
        /// 添加库存
        /// </summary>
        /// <param name="model"></param>
        public async Task<IResultModel> Create(InventoryCreateModel model)
        {
            // Header and details are written through one unit of work with a single commit at the
            // end. The header insert and its lines are therefore committed together.
            using (var uow = _dbContext.NewUnitOfWork())
            {
                // Both the header and the details collection must be non-null. If either is
                // missing, nothing is written and a failure with a null message is returned.
                if (model.InventoryHeader != null && model.Details != null)
                {
                    var header = _mapper.Map<InventoryEntity>(model.InventoryHeader);
                    // The lot is the integer value of the inventory-lot prefix followed by the
                    // next generated id, joined as strings. Details are matched to their header
                    // through this value.
                    header.Lot = ((int)OrderPrefix.库存批次) + "" + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId();
                    // 添加库存
                    await _repository.AddAsync(header, uow);

                    var details = new List<InventoryDetailEntity>();
                    if (model.Details.Any())
                    {
                        for (int i = 0; i < model.Details.Count; i++)
                        {
                            // Each detail is linked to the header's lot.
                            var detail = _mapper.Map<InventoryDetailEntity>(model.Details[i]);
                            detail.InventoryLot = header.Lot;
                            details.Add(detail);
                        }
                    }

                    // An empty details list still commits the header alone, and no detail insert
                    // is attempted.
                    if (details.Any())
                        await _inventorydetailrepository.AddAsync(details, uow);

                    uow.Commit();
                    return ResultModel.Success();
                }
                else
                {
                    return ResultModel.Failed(null);
                }
            }
        }

        /// <summary>
        /// 调用接口自选出库
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryInventoryOut(StdInventoryOutDto model)
        {
            // The inventory record is loaded first, so an unknown id fails before any HTTP call.
            // The request body, though, is the incoming model, not the loaded entity.
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            var config = _configProvider.Get<WmsConfig>();
            // Only the first enabled interface entry named for single self-selected outbound is
            // used. If no enabled entry exists, the call is refused before anything is sent.
            var wmsConfig = config.InterfaceConfig.Find(it => it.Enabled == Enabled.启用 && it.InterfaceName == "自选出库");
            if (wmsConfig == null) return ResultModel.Failed("自选出库接口未配置");

            //接口地址
            var url = wmsConfig.Url;
            var json = JsonConvert.SerializeObject(model);

            var itemin = new HttpItemModel
            {
                URL = url,
                Encoding = Encoding.UTF8,//编码格式
                PostEncoding = Encoding.UTF8,//发送HTML代码格式
                Method = "post",
                ContentType = "application/json",//发送格式
                Postdata = json,
                Timeout = 5000
            };

            //请求WMS接口
            var ht = new HttpHelper();
            var result = ht.HttpPost(itemin);
            // Success needs both HTTP 200 and a JSON body whose code field reads "1". A 200 reply
            // with any other code returns the body's msg. A non-200 reply returns the raw response
            // text.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var html = result.Html;
                var resu = JObject.Parse(html);
                var code = resu["code"].ToString();
                var msg = resu["msg"].ToString();
                if (code == "1")
                {
                    return ResultModel.Success();
                }
                else
                {
                    return ResultModel.Failed("自选出库接口执行异常：" + msg);
                }
            }
            else
            {
                return ResultModel.Failed("自选出库接口执行异常：" + result.Html);
            }
        }

        /// <summary>
        /// 调用接口自选批量出库
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryInventoryBatchOut(InventoryListSubmitModel model)
        {
            // Unlike the single version, this method does not check the submitted inventory ids
            // locally. The whole submit model is forwarded as JSON.
            var config = _configProvider.Get<WmsConfig>();
            var wmsConfig = config.InterfaceConfig.Find(it => it.Enabled == Enabled.启用 && it.InterfaceName == "自选批量出库");
            if (wmsConfig == null) return ResultModel.Failed("自选批量出库接口未配置");

            //接口地址
            var url = wmsConfig.Url;
            var json = JsonConvert.SerializeObject(model);

            var itemin = new HttpItemModel
            {
                URL = url,
                Encoding = Encoding.UTF8,//编码格式
                PostEncoding = Encoding.UTF8,//发送HTML代码格式
                Method = "post",
                ContentType = "application/json",//发送格式
                Postdata = json,
                Timeout = 5000,
                Accept = "*/*"
            };

            //请求WMS接口
            var ht = new HttpHelper();
            var result = ht.HttpPost(itemin);
            // Reply handling matches QueryInventoryOut: HTTP 200 and code "1" mean success.
            // Failure messages carry a shorter prefix.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var html = result.Html;
                var resu = JObject.Parse(html);
                var code = resu["code"].ToString();
                var msg = resu["msg"].ToString();
                if (code == "1")
                {
                    return ResultModel.Success();
                }
                else
                {
                    return ResultModel.Failed("异常：" + msg);
                }
            }
            else
            {
                return ResultModel.Failed("异常：" + result.Html);
            }
        }

        /// <summary>
        /// 批量修改冻结标识
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> InventoryHoldFlag(InventoryQueryModel model)
        {
            using (var uow = _dbContext.NewUnitOfWork())
            {
                try
                {
                    // A missing target flag is rejected before any query, so an empty flag value
                    // never reaches the update loop.
                    if (!model.ExHoldFlag.HasValue) return ResultModel.Failed("冻结标识不能为空！");
                    // QueryAll uses the same filter model as the list query without paging, so
                    // every matching row is loaded, not just one page.
                    var Rows = await _repository.QueryAll(model);
                    // At most 100 rows may change at once. For example, a filter matching 100 rows
                    // proceeds, while one matching 101 fails and none of them are changed.
                    if (Rows.Count > 100)
                        return ResultModel.Failed("冻结标识修改数量超过上限，请分批次修改！");
                    foreach (var row in Rows)
                    {
                        row.HoldFlag = model.ExHoldFlag.Value;
                        // Each row is updated through the shared unit of work, so the whole batch
                        // is committed by the single Commit after the loop.
                        await _repository.UpdateAsync(row, uow);
                    }
                    uow.Commit();
                }
                catch (Exception ex)
                {
                    // An exception thrown before Commit returns its message, and the unit of work
                    // is then disposed without committing the rows updated so far.
                    return ResultModel.Failed(ex.Message);
                }
                return ResultModel.Success();
            }
        }

        /// <summary>
        /// 批量修改检验标识
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> InventoryQcFlag(InventoryQueryModel model)
        {
            using (var uow = _dbContext.NewUnitOfWork())
            {
                try
                {
                    // Works the same way as InventoryHoldFlag, but writes QcFlag from ExQcFlag
                    // instead of HoldFlag.
                    if (!model.ExQcFlag.HasValue) return ResultModel.Failed("检验标识不能为空！");
                    var Rows = await _repository.QueryAll(model);
                    // The same limit of 100 rows applies. A larger match is rejected before any
                    // row is changed.
                    if (Rows.Count > 100)
                        return ResultModel.Failed("检验标识修改数量超过上限，请分批次修改！");
                    foreach (var row in Rows)
                    {
                        row.QcFlag = model.ExQcFlag.Value;
                        // Rows are updated one by one through the shared unit of work and
                        // committed together by the single Commit after the loop.
                        await _repository.UpdateAsync(row, uow);
                    }
                    uow.Commit();
                }
                catch (Exception ex)
                {
                    // Returning here skips Commit, so a failure partway through the loop leaves
                    // none of this batch committed.
                    return ResultModel.Failed(ex.Message);
                }
                return ResultModel.Success();
            }
        }
    }
}
