/*
 * Serves inbound receipts for a warehouse: paged queries with optional owner-based data filtering,
 * add, edit, cascading soft delete and cancellation through a configured remote interface.
 * Creation maps a header and its lines to entities and, when tactics ask for it, checks storer,
 * supplier, carrier and SKU codes against master data. Under auto-binding, creation also marks
 * lines received and writes palletize records for them. For routing, GetReceiptPathRote turns a
 * palletize record's loading and discharge locations into path segments, GetReceiptStationList
 * finds storage entry ports for a terminal segment, and ReceiptLogisticsTask writes logistics
 * tasks for usable segments. The writing methods take an optional unit of work: given one, they
 * leave committing to the caller; otherwise they open one from the database context, commit only
 * if every add reported success, and dispose it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Models;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.StorerMasterData;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Newtonsoft.Json.Linq;

namespace SysaTro.Module.Wms.Application.ReceiptService
{
    /// <summary>
    /// Every field is readonly and set once by the constructor. Between calls, the methods keep no
    /// state of their own; the one exception is the caller-supplied list that ReceiptLogisticsTask
    /// appends to.
    /// </summary>
    public class ReceiptService : IReceiptService
    {
        private readonly IReceiptRepository _repository;
        private readonly IReceiptDetailRepository _receiptdetailrepository;
        private readonly ILocationRepository _locationRepository;
        private readonly ILogisticsTaskRepository _logisticsTaskRepository;
        private readonly IFacilityRepository _facilityRepository;
        private readonly IBarcodeInfoRepository _barcodeInfoRepository;
        private readonly ITransmitLogRepository _transmitLogRepository;
        private readonly IExcelHandler _excelHandler;
        private readonly IStorerMasterDataRepository _storerMasterDataRepository;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;
        private readonly IAreaRepository _areaRepository;
        /// <summary>
        /// Resolves a "loading-discharge" path template into segments, and maps a segment's start
        /// and end stations to location entities for ReceiptLogisticsTask.
        /// </summary>
        private readonly IPathRoute _pathRoute;
        /// <summary>
        /// Supplies WmsConfig. Its TacticsConfig entries switch workflow tactics on for a given
        /// workflow step, and are combined with the tactics resolved from a receipt header.
        /// </summary>
        private readonly IConfigProvider _configProvider;
        private readonly IMapper _mapper;
        private readonly ILoginInfo _loginInfo;
        /// <summary>
        /// Source of each unit of work a method here opens when the caller passes none.
        /// </summary>
        private readonly WmsDbContext _dbContext;
        /// <summary>
        /// Helper used here for resolving tactics, data-permission filtering with paging, interface
        /// URL lookup, transmit logging, and device and facility lookups.
        /// </summary>
        private readonly IUtilsService _utils;
        private readonly IPalletizeRepository _palletizeRepository;
        private readonly IPalletizeDetailRepository _palletizeDetailRepository;
        /// <summary>
        /// Only stores the injected dependencies; none of them is checked for null here.
        /// </summary>
        public ReceiptService(IMapper mapper, IReceiptRepository repository, IReceiptDetailRepository receiptdetailrepository,
            ITransmitLogRepository transmitLogRepository, ISkuMasterDataRepository skuMasterDataRepository, ILoginInfo loginInfo, IAreaRepository areaRepository,
            IPathRoute pathRoute, ILocationRepository locationRepository, ILogisticsTaskRepository logisticsTaskRepository, IFacilityRepository facilityRepository,
            IBarcodeInfoRepository barcodeInfoRepository, IExcelHandler excelHandler, IStorerMasterDataRepository storerMasterDataRepository, IPalletizeRepository palletizeRepository,
            IPalletizeDetailRepository palletizeDetailRepository, IUtilsService utils, IConfigProvider configProvider, WmsDbContext dbcontext)
        {
            _mapper = mapper;
            _loginInfo = loginInfo;
            _repository = repository;
            _excelHandler = excelHandler;
            _areaRepository = areaRepository;
            _storerMasterDataRepository = storerMasterDataRepository;
            _skuMasterDataRepository = skuMasterDataRepository;
            _receiptdetailrepository = receiptdetailrepository;
            _palletizeRepository = palletizeRepository;
            _palletizeDetailRepository = palletizeDetailRepository;
            _transmitLogRepository = transmitLogRepository;
            _logisticsTaskRepository = logisticsTaskRepository;
            _facilityRepository = facilityRepository;
            _locationRepository = locationRepository;
            _barcodeInfoRepository = barcodeInfoRepository;
            _pathRoute = pathRoute;
            _utils = utils;
            _configProvider = configProvider;
            _dbContext = dbcontext;
        }

        /// <summary>
        /// Returns a QueryResultModel of receipt entities. Rows and Total come either from the
        /// repository's own paging or from the data-permission filter, depending on configuration.
        /// </summary>
        public async Task<IResultModel> Query(ReceiptQueryModel model)
        {
            var result = new QueryResultModel<ReceiptEntity>();
            var config = _configProvider.Get<WmsConfig>();
            // A single TacticsConfig entry with the data-permission step, the owner-inclusion
            // tactic and Enabled.Yes is enough to turn filtering on.
            bool filterDataPermissions = config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.数据权限 &&
                                                                    m.StepTactics == Wms.Domain.EnumCommon.WorkflowTactics.基于货主包含关系过滤数据 &&
                                                                    m.Enabled == Enabled.Yes);
            if (filterDataPermissions)
            {
                 // Paging is switched off first so the repository returns every matching row. The
                 // full list, with the requested page index and size, then goes to
                 // FilterDataPermissions, and both the returned page and its total replace the
                 // repository result.
                 model.IsPaging = false;
                 result.Rows = await _repository.Query(model);
                 // 过滤
                 var (paginatedData, totalRecords) = await _utils.FilterDataPermissions(result.Rows.ToList(), model.Page.Index, model.Page.Size);
                 result.Rows = paginatedData;
                 result.Total = totalRecords;
            }
            else
            {
                // Without filtering, the repository pages the query itself, and Total is read from
                // model.TotalCount after the query has run.
                result.Rows = await _repository.Query(model);
                result.Total = model.TotalCount;
            }
            
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(ReceiptAddModel model)
        {
            // The receipt takes its WhseId from the area found by AreaId, so the area given must
            // exist.
            var whs = _areaRepository.Find(m => m.Id == model.AreaId).First();
            if (whs == null)
                return ResultModel.Failed("未找到仓库");
            var entity = _mapper.Map<ReceiptEntity>(model);
            // One generated id feeds both keys. The receipt key is the internal prefix's integer
            // value followed by this id. A missing external key becomes the external prefix's
            // value followed by the same id, so the two keys differ only in their leading digits.
            var no = IdHelper.NextId().ToString();
            entity.ReceiptKey = ((int)OrderPrefix.入库单).ToInt() + no;
            entity.ExternReceiptKey = string.IsNullOrEmpty(entity.ExternReceiptKey) ? ((int)OrderPrefix.入库外部).ToInt() + no : entity.ExternReceiptKey;
            // A maker name sent by the client is kept; only a null or empty one falls back to the
            // logged-in account name.
            entity.MakerName = string.IsNullOrEmpty(entity.MakerName)? _loginInfo.AccountName : entity.MakerName;
            entity.WhseId = whs.WhseId;
            // Only the header row is written here, outside any unit of work. No lines, palletize
            // records or logistics tasks are created by Add.
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }


        public async Task<IResultModel> Delete(long id)
        {
            // Before any write, a receipt for which ExistsChild reports child tasks is refused
            // with no change. Every soft delete is then folded into result with &&. Because &&
            // short-circuits, once one SoftDeleteAsync returns false, the later SoftDeleteAsync
            // calls are not run at all.
            bool result = true;
            IList<ReceiptDetailEntity> receiptDetailEntity;
            // 预校验

            if (await _repository.ExistsChild(id))
                return ResultModel.Failed("入库单存在未结案物流调度任务！");

            using IUnitOfWork uow = _dbContext.NewUnitOfWork();

            // The receipt's lines are read before the header is soft-deleted. All deletes and
            // barcode updates below share this one unit of work, which is committed only at the
            // end.
            receiptDetailEntity = await _receiptdetailrepository.Find(m => m.ParentId == id).ToListAsync();
            result = result && await _repository.SoftDeleteAsync(id, uow);

            for (int receipt = 0; receipt < receiptDetailEntity.Count; receipt++)
            {
                // Palletize records are matched by ParentId equal to this line's Id and
                // ParentEntity other than "Receipt". A receipt-level palletize, which Create
                // writes with ParentEntity "Receipt" and the header Id as ParentId, is not reached
                // by this query.
                IList<PalletizeEntity> palletizeEntity = await _palletizeRepository.Find(m => m.ParentId == receiptDetailEntity[receipt].Id && m.ParentEntity != "Receipt").ToListAsync();
                for (int palletize = 0; palletize < palletizeEntity.Count; palletize++)
                {
                    // The palletize details are read before their parent palletize is
                    // soft-deleted, then soft-deleted one at a time through the same unit of work.
                    IList<PalletizeDetailEntity> palletizeDetailentity = await _palletizeDetailRepository.Find(m => m.ParentId == palletizeEntity[palletize].Id).ToListAsync();

                    result = result && await _palletizeRepository.SoftDeleteAsync(palletizeEntity[palletize].Id, uow);

                    for (int palletizedetail = 0; palletizedetail < palletizeDetailentity.Count; palletizedetail++)
                    {
                        result = result && await _palletizeDetailRepository.SoftDeleteAsync(palletizeDetailentity[palletizedetail].Id, uow);
                    }
                }

                // Only an enabled barcode that has the line's Lpn and is marked 已用 is returned to
                // 未使用. The result of this update is not folded into result, so it cannot stop the
                // commit.
                var barcodeInfo = await _barcodeInfoRepository.Find(m => m.Lpn == receiptDetailEntity[receipt].Lpn && m.Status == BarcodeStatus.已用 && m.Enabled == Enabled.Yes).FirstAsync();
                if (null != barcodeInfo)
                {
                    barcodeInfo.Status = BarcodeStatus.未使用;
                    await _barcodeInfoRepository.UpdateAsync(barcodeInfo, uow);
                }

                result = result && await _receiptdetailrepository.SoftDeleteAsync(receiptDetailEntity[receipt].Id, uow);
            }

            // The commit runs only when every soft delete reported success. Otherwise the unit of
            // work is disposed on leaving the method without a commit, and Result(false) is
            // returned.
            if (result)
            {
                uow.Commit();
                return ResultModel.Result(result);
            }
            else
                return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            // Loads the receipt and maps it to the update model a client edits; NotExists is
            // returned when no receipt has this id.
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<ReceiptUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(ReceiptUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // AutoMapper copies the update model onto the loaded entity in place. Fields the
            // mapping covers overwrite the stored values; the rest keep what was loaded.
            _mapper.Map(model, entity);

            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }


        #region 取消
        public async Task<IResultModel> Cancelled(ReceiptUpdateModel model)
        {
            // Asks the remote system to cancel the receipt. No local field or status is changed
            // here; the loaded entity only supplies its keys for the request.
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // The target URL comes from the interface configuration entry "入库取消". If it cannot be
            // resolved, its message is returned and no request is sent.
            IResultModel<string> interfaceCfgUrlResult = _utils.GetInterfaceConfigurationUrl("入库取消", 0);
            string url;
            if (interfaceCfgUrlResult.Successful)
            {
                url = interfaceCfgUrlResult.Data;
            }
            else
            {
                return ResultModel.Failed(interfaceCfgUrlResult.Msg);
            }

            // The body is built by string concatenation: uuid carries the external receipt key,
            // zdel is the fixed value "X", and id is the local receipt Id as text.
            string json = "{ \"uuid\":\"" + entity.ExternReceiptKey + "\",\"zdel\":\"X\",\"id\":\"" + entity.Id.ToString() + "\"}";

            // Posted with HttpHelper as UTF-8 JSON, with a Timeout of 10000.
            var itemin = new HttpItemModel()
            {
                URL = url,
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                Postdata = json,
                Timeout = 10000,
            };

            HttpHelper ht = new HttpHelper();

            var result = ht.HttpPost(itemin);

            // Only an HTTP 200 response is parsed. A msgty of "S" is success; any other msgty
            // fails with msgtx appended. A non-200 response fails with the raw body appended.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var html = result.Html;

                JObject resu = JObject.Parse(html);

                string code = resu["msgty"].ToString();
                string msg = resu["msgtx"].ToString();

                if (code == "S")
                {
                    return ResultModel.Success();
                }
                else
                {
                    return ResultModel.Failed("取消失败：" + msg);
                }
            }
            else
            {
                return ResultModel.Failed("操作异常：" + result.Html);
            }
        }

        #endregion

        /// <summary>
        /// 通过订单状态查询
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryByReceiptStatus(int status)
        {
            // No paging is applied: every receipt with this status is returned, and Total is
            // simply the number of rows returned.
            IList<ReceiptEntity> data = await _repository.QueryByReceiptStatus(status);
            
            QueryResultModel<ReceiptEntity> result = new QueryResultModel<ReceiptEntity>()
            {
                Rows = data,
                Total = data.Count
            };

            return ResultModel.Success(result);
        }

        public async Task<IResultModel> ExcelImport(ImportModel model)
        {            
            try
            {
                using IUnitOfWork uow = _dbContext.NewUnitOfWork();
                // The sheet layout is fixed here: property names are on row 3, data starts on row
                // 4, and columns start at 1. Only the file path is taken from the caller's model.
                ImportModel importmodel = new ImportModel
                {
                    FilePath = model.FilePath,
                    DataColStart = 1,
                    RowProperty = 3,
                    DataRowStart = 4,
                };

                List<ReceiptImportDto> dtos = new List<ReceiptImportDto>();

                dtos = (List<ReceiptImportDto>)_excelHandler.Import(importmodel, dtos);

                ReceiptCreateModel receiptCreateModel = new ReceiptCreateModel();

                if (dtos.Any())
                {
                    // The header is mapped from the first imported row only, so header values on
                    // later rows are not read. Every row, the first included, becomes one detail
                    // line, so N rows give one receipt with N lines.
                    ReceiptAddModel header = _mapper.Map<ReceiptAddModel>(dtos[0]);

                    List<ReceiptDetailAddModel> details = (List<ReceiptDetailAddModel>)_mapper.Map<IEnumerable<ReceiptDetailAddModel>>(dtos);

                    receiptCreateModel.ReceiptHeader = header;

                    receiptCreateModel.ReceiptHeader.Details = details;

                    // The full creation rules apply to the import: duplicate external keys,
                    // master-data checks and auto-binding behave exactly as for a direct Create
                    // call.
                    var result = await Create(receiptCreateModel);

                    if (result.Successful)
                    {
                        return ResultModel.Success();
                    }
                    else
                    {
                        return ResultModel.Failed(result.Msg);
                    }
                }
                else
                {
                    return ResultModel.Failed("导入失败，请检查导入数据");
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading the file, mapping or creating is turned into a failed
                // result carrying only the exception message.
                return ResultModel.Failed(ex.Message);
            }
        }

        /// <summary>
        /// 入库单创建
        /// 根据入库单创建入库清单和入库登记->规划入库任务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> CreateBackup(ReceiptCreateModel model, IUnitOfWork? uow = null)
        {
            // Creates a receipt with status 创建 and lines with status 初始化, and returns a result
            // without the created data. result gathers every add with &&, so after the first
            // failed add, later adds are skipped.
            bool result = true;
            // hasTran true means the caller owns the unit of work. In that case this method never
            // commits or disposes it, whatever result is.
            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            try
            {
                // 入库外部单号重复校验
                if (!string.IsNullOrEmpty(model.ReceiptHeader.ExternReceiptKey))
                {
                    // A non-empty external key that already exists on any receipt returns
                    // HasExists before anything is written. An empty key skips this check.
                    if (await _repository.ExistsAsync(m => m.ExternReceiptKey.Equals(model.ReceiptHeader.ExternReceiptKey)))
                    {
                        return ResultModel.HasExists;
                    }
                }

                if (null == model.ReceiptHeader || null == model.ReceiptHeader.Details)
                {
                    return ResultModel.Failed("入库单创建报文错误");
                }

                var config = _configProvider.Get<WmsConfig>();

                ReceiptEntity header = _mapper.Map<ReceiptEntity>(model.ReceiptHeader);


                //单据单号
                header.ReceiptKey = ((int)OrderPrefix.入库单).ToInt() + IdHelper.NextId().ToString();
                header.ReceiptStatus = ReceiptStatus.创建;

                // 货主校验
                var tacticsList = _utils.ResolveTactics(header.Tactics);
                // Master-data checks run when the header's own tactics contain 货主校验, or when
                // config enables that tactic for the 入库登记 step. Each code that is present is
                // looked up by StorerKey in storer master data, and the first code not found stops
                // creation before the header is added.
                bool storerVerify = tacticsList.Exists(m => m.Equals(WorkflowTactics.货主校验)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库登记 &&
                                                         m.StepTactics == WorkflowTactics.货主校验 &&
                                                         m.Enabled == Enabled.Yes);
                if (storerVerify)
                {
                    StorerMasterDataEntity storerentity = new StorerMasterDataEntity();
                    if (header.StorerKey.NotNull())
                    {
                        storerentity = await _storerMasterDataRepository.Find(m => m.StorerKey == header.StorerKey).FirstAsync();
                        if (storerentity == null)
                        {
                            return ResultModel.Failed($"货主：[{header.StorerKey}]在货主主档没有维护");
                        }
                    }
                    if (header.SupplierCode.NotNull())
                    {
                        storerentity = await _storerMasterDataRepository.Find(m => m.StorerKey == header.SupplierCode).FirstAsync();
                        if (storerentity == null)
                        {
                            return ResultModel.Failed($"供应商：[{header.SupplierCode}]在供应商主档没有维护");
                        }
                        // The supplier's and the carrier's short names are copied from master
                        // data. The carrier phone is the contact and phone joined by one space.
                        header.SupplierName = storerentity.CompanyShortNme;
                    }
                    if (header.CarrierCode.NotNull())
                    {
                        storerentity = await _storerMasterDataRepository.Find(m => m.StorerKey == header.CarrierCode).FirstAsync();
                        if (storerentity == null)
                        {
                            return ResultModel.Failed($"承运商：[{header.CarrierCode}]在承运商主档没有维护");
                        }
                        header.CarrierName = storerentity.CompanyShortNme;
                        header.CarrierPhone = storerentity.Contact + " " + storerentity.Phone;
                    }
                }

                // The header is added before any line. The loop then reads header.Id for each
                // line's ParentId and uses header.ReceiptKey for its key.
                result = result && await _repository.AddAsync(header, uow);

                // 过账时绑定入库登记
                tacticsList = _utils.ResolveTactics(header.Tactics);
                // Because && binds tighter than ||, autoBinding is true in two cases. Either the
                // header's own tactics list the auto-binding tactic, whatever the source order
                // type, or config enables it for 入库流程 and the source order type is 远程创建.
                bool autoBinding = tacticsList.Exists(m => m.Equals(WorkflowTactics.过账时自动绑定入库登记)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库流程 &&
                                                         m.StepTactics == WorkflowTactics.过账时自动绑定入库登记 &&
                                                         m.Enabled == Enabled.Yes) && model.ReceiptHeader.SourceOrderType == SourceOrderType.远程创建;
                // BindingReceipt only matters when autoBinding is on. It chooses between one
                // receipt-level palletize carrying detail rows (true) and one palletize per line
                // (false).
                bool BindingReceipt = tacticsList.Exists(m => m.Equals(WorkflowTactics.绑定入库登记)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库流程 &&
                                                         m.StepTactics == WorkflowTactics.绑定入库登记 &&
                                                         m.Enabled == Enabled.Yes);


                var details = (List<ReceiptDetailEntity>)_mapper.Map<IEnumerable<ReceiptDetailEntity>>(model.ReceiptHeader.Details);
                // An empty line list fails after the header add has already gone into the unit of
                // work. With an owned unit of work, that add is never committed, because the
                // return comes before the commit.
                if (!details.Any())
                {
                    return ResultModel.Failed("入库明细报文为空");
                }

                // 生成详细
                for (int i = 0; i < details.Count; ++i)
                {
                    details[i].ParentId = header.Id;
                    details[i].ReceiptKey = header.ReceiptKey;
                    // Lines are numbered from 1 in input order, so the third line gets ReceiptLine
                    // 3.
                    details[i].ReceiptLine = (short)(i + 1);
                    details[i].ReceiptDetailStatus = ReceiptDetailStatus.初始化;

                    tacticsList = _utils.ResolveTactics(header.Tactics);
                    // This value is recomputed on every pass from the same header tactics and
                    // config, so it is the same for every line.
                    bool skuVerify = tacticsList.Exists(m => m.Equals(WorkflowTactics.料号校验)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库登记 &&
                                                         m.StepTactics == WorkflowTactics.料号校验 &&
                                                         m.Enabled == Enabled.Yes);
                    if (skuVerify)
                    {
                        if (details[i].Sku.NotNull())
                        {
                            // When the check is on and a line has a SKU, that SKU must exist in
                            // SKU master data. The line then takes its SkuName and PackKey from
                            // master data; a missing SKU fails the whole creation.
                            SkuMasterDataEntity skuentity = await _skuMasterDataRepository.Find(m => m.Sku == details[i].Sku).FirstAsync();
                            if (skuentity == null)
                            {
                                return ResultModel.Failed($"料号：[{details[i].Sku}]在料号主档没有维护");
                            }
                            details[i].SkuName = skuentity.SkuName;
                            details[i].PackKey = skuentity.PackKey;
                        }
                    }
                    //绑定入库登记
                    if (autoBinding)
                    {
                        if (BindingReceipt)
                        {
                            
                            // Under auto-binding, the line is stored as already received: the
                            // received quantity equals the expected quantity and the status is
                            // 已收货, both set before the add.
                            details[i].QtyReceived = details[i].QtyExpected; // 收货数量
                            details[i].ReceiptDetailStatus = ReceiptDetailStatus.已收货;

                            result = result && await _receiptdetailrepository.AddAsync(details[i], uow);

                            //入库清单创建
                            PalletizeEntity palletize = new PalletizeEntity();
                            
                            // Only the first pass creates the palletize. Its Qty is the sum of
                            // QtyExpected over all lines, so lines expecting 5, 3 and 2 give 10.
                            // Its SKU, name, alternate SKU, barcode and serial fields are blanked.
                            // Later passes only add their own line.
                            if (i == 0)
                            {
                                // 入库清单生成明细
                                palletize = _mapper.Map<PalletizeEntity>(model.ReceiptHeader.Details[0]);
                                palletize.WhseId = header.WhseId;
                                palletize.AreaId = header.AreaId;
                                palletize.ReceiptKey = header.ReceiptKey;
                                palletize.PalletizeKey = ((int)OrderPrefix.组盘单).ToInt() + IdHelper.NextId().ToString();
                                palletize.ConditionCode = QcFlag.合格;
                                palletize.ParentEntity = "Receipt";
                                palletize.ParentId = header.Id;
                                palletize.Sku = "";
                                palletize.SkuName = "";
                                palletize.AltSku = "";
                                palletize.Barcode = "";
                                palletize.Sn = "";
                                palletize.Qty = details.Sum(m => m.QtyExpected);
                                // Lottable03 joins the receipt key and the Lpn that the palletize
                                // received when it was mapped from the first input line.
                                palletize.Lottable03 = header.ReceiptKey + "-" + palletize.Lpn;
                                palletize.LocOfLoading = header.PlaceOfLoading;
                                palletize.SpecialFlag = header.SpecialFlag;
                                palletize.Executer = header.Executer;
                                result = result && await _palletizeRepository.AddAsync(palletize, uow);

                                // Every input line becomes one palletize detail under this
                                // palletize, linked to it by its Id and PalletizeKey.
                                IList<PalletizeDetailEntity> palletizedetails = (IList<PalletizeDetailEntity>)_mapper.Map<IEnumerable<PalletizeDetailEntity>>(model.ReceiptHeader.Details);

                                for (int j = 0; j < palletizedetails.Count; j++)
                                {
                                    palletizedetails[j].ParentId = palletize.Id;
                                    palletizedetails[j].PalletizeKey = palletize.PalletizeKey;
                                }

                                result = result && await _palletizeDetailRepository.AddAsync(palletizedetails.ToList(), uow);

                            }
                        }
                        else
                        {
                            //不绑入库登记时，系统自动生成一条入库登记
                            details[i].QtyReceived = details[i].QtyExpected; // 收货数量
                            details[i].ReceiptDetailStatus = ReceiptDetailStatus.已收货;

                            // 入库登记
                            result = result && await _receiptdetailrepository.AddAsync(details[i], uow);

                            //入库清单创建
                            IList<PalletizeEntity> palletizes = (IList<PalletizeEntity>)_mapper.Map<IEnumerable<PalletizeEntity>>(model.ReceiptHeader.Details);

                            // The whole input list is mapped again on every pass, and only element
                            // i is used, so each line gets its own palletize. That palletize is a
                            // child of the detail: ParentEntity is "ReceiptDetail", ParentId is
                            // the detail's Id read after the detail's add, Qty is the line's
                            // expected quantity, and the condition code is the header's QcFlag.
                            palletizes[i].WhseId = header.WhseId;
                            palletizes[i].AreaId = header.AreaId;
                            palletizes[i].ReceiptKey = header.ReceiptKey;
                            palletizes[i].PalletizeKey = ((int)OrderPrefix.组盘单).ToInt() + IdHelper.NextId().ToString();
                            palletizes[i].ConditionCode = header.QcFlag;
                            palletizes[i].ParentEntity = "ReceiptDetail";
                            palletizes[i].ParentId = details[i].Id;
                            palletizes[i].Qty = details[i].QtyExpected;
                            palletizes[i].Lottable03 = header.ReceiptKey + "-" + details[i].Lpn;
                            palletizes[i].LocOfLoading = header.PlaceOfLoading;
                            palletizes[i].SpecialFlag = header.SpecialFlag;
                            palletizes[i].Executer = header.Executer;

                            result = result && await _palletizeRepository.AddAsync(palletizes[i], uow);
                        }
                    }
                }

                // Without auto-binding, all lines are added in one batch after the loop, with
                // status 初始化 and whatever quantities the mapping produced.
                if (!autoBinding)
                {
                    result = result && await _receiptdetailrepository.AddAsync(details, uow);
                }
                

                // A "Receipt"/"Create" transmit log is written in the same unit of work, carrying
                // the first line's Lpn. Its outcome does not affect result.
                await _utils.TransmitLog("Receipt", "Create", header.ReceiptKey, header.Id, header.WhseId, header.AreaId, details[0].Lpn, "", "", uow);

                if (!hasTran)
                {
                    if (result)
                        uow.Commit();
                }

                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                // On any exception, the full exception text is returned. An owned unit of work is
                // then disposed in finally without a commit.
                return ResultModel.Failed("入库清单创建执行异常=>" + ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }


        /// <summary>
        /// 入库单创建
        /// 根据入库单创建入库清单和入库登记->规划入库任务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel<ReceiptCreateDto>> Create(ReceiptCreateModel model, IUnitOfWork? uow = null)
        {
            // On success, returns a ReceiptCreateDto mapped from the stored header and lines. Each
            // failure path returns a message without data; result gathers every add with &&, so
            // later adds are skipped after the first failure.
            ReceiptCreateDto receiptCreateDto = new ReceiptCreateDto();
            ResultModel<ReceiptCreateDto> resultModel = new ResultModel<ReceiptCreateDto>();
            bool result = true;
            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            try
            {
                // 入库外部单号重复校验
                if (!string.IsNullOrEmpty(model.ReceiptHeader.ExternReceiptKey))
                {
                    // A non-empty external key that already exists on any receipt fails with a
                    // message naming that key, before anything is written.
                    if (await _repository.ExistsAsync(m => m.ExternReceiptKey.Equals(model.ReceiptHeader.ExternReceiptKey)))
                    {
                        return resultModel.Failed($"外部单号【{model.ReceiptHeader.ExternReceiptKey}】，数据已存在");
                    }
                }

                if (null == model.ReceiptHeader || null == model.ReceiptHeader.Details)
                {
                    return resultModel.Failed("入库单创建报文错误");
                }

                var config = _configProvider.Get<WmsConfig>();
                // The header's status and other fields are left as the mapping sets them. Only the
                // receipt key is generated here, from the internal prefix's integer value followed
                // by a new id.
                ReceiptEntity header = _mapper.Map<ReceiptEntity>(model.ReceiptHeader);

                //单据单号
                header.ReceiptKey = ((int)OrderPrefix.入库单).ToInt() + IdHelper.NextId().ToString();

                // 货主校验
                var tacticsList = _utils.ResolveTactics(header.Tactics);
                // Master-data checks run when the header's own tactics contain 货主校验, or when
                // config enables that tactic for the 入库登记 step. Each present code is looked up by
                // StorerKey, and the first code not found stops creation before the header is
                // added.
                bool storerVerify = tacticsList.Exists(m => m.Equals(WorkflowTactics.货主校验)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库登记 &&
                                                         m.StepTactics == WorkflowTactics.货主校验 &&
                                                         m.Enabled == Enabled.Yes);
                if (storerVerify)
                {
                    StorerMasterDataEntity storerentity = new StorerMasterDataEntity();
                    if (header.StorerKey.NotNull())
                    {
                        storerentity = await _storerMasterDataRepository.Find(m => m.StorerKey == header.StorerKey).FirstAsync();
                        if (storerentity == null)
                        {
                            return resultModel.Failed($"货主：[{header.StorerKey}]在货主主档没有维护");
                        }
                    }
                    if (header.SupplierCode.NotNull())
                    {
                        storerentity = await _storerMasterDataRepository.Find(m => m.StorerKey == header.SupplierCode).FirstAsync();
                        if (storerentity == null)
                        {
                            return resultModel.Failed($"供应商：[{header.SupplierCode}]在供应商主档没有维护");
                        }
                        header.SupplierName = storerentity.CompanyShortNme;
                    }
                    if (header.CarrierCode.NotNull())
                    {
                        storerentity = await _storerMasterDataRepository.Find(m => m.StorerKey == header.CarrierCode).FirstAsync();
                        if (storerentity == null)
                        {
                            return resultModel.Failed($"承运商：[{header.CarrierCode}]在承运商主档没有维护");
                        }
                        header.CarrierName = storerentity.CompanyShortNme;
                        header.CarrierPhone = storerentity.Contact + " " + storerentity.Phone;
                    }
                }

                // The header is added first, and each line below reads header.Id and
                // header.ReceiptKey from it.
                result = result && await _repository.AddAsync(header, uow);

                // 过账时绑定入库登记
                tacticsList = _utils.ResolveTactics(header.Tactics);
                // As written, && binds tighter than ||. The header's own auto-binding tactic is
                // enough on its own, while the config switch counts only for orders whose source
                // type is 远程创建.
                bool autoBinding = tacticsList.Exists(m => m.Equals(WorkflowTactics.过账时自动绑定入库登记)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库流程 &&
                                                         m.StepTactics == WorkflowTactics.过账时自动绑定入库登记 &&
                                                         m.Enabled == Enabled.Yes) && model.ReceiptHeader.SourceOrderType == SourceOrderType.远程创建;
                bool BindingReceipt = tacticsList.Exists(m => m.Equals(WorkflowTactics.绑定入库登记)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库流程 &&
                                                         m.StepTactics == WorkflowTactics.绑定入库登记 &&
                                                         m.Enabled == Enabled.Yes);

                // An empty line list fails after the header add has already gone into the unit of
                // work. With an owned unit of work, that add is never committed.
                var details = (List<ReceiptDetailEntity>)_mapper.Map<IEnumerable<ReceiptDetailEntity>>(model.ReceiptHeader.Details);
                if (!details.Any())
                {
                    return resultModel.Failed("入库明细报文为空");
                }

                // 生成详细
                for (int i = 0; i < details.Count; ++i)
                {
                    // A line without its own StorerKey inherits the header's; a line that has one
                    // keeps it.
                    details[i].StorerKey = details[i].StorerKey ?? header.StorerKey;
                    details[i].ParentId = header.Id;
                    details[i].ReceiptKey = header.ReceiptKey;
                    // Lines are numbered from 1 in input order, so the second line gets
                    // ReceiptLine 2.
                    details[i].ReceiptLine = (short)(i + 1);

                    tacticsList = _utils.ResolveTactics(header.Tactics);
                    // This value is recomputed on every pass from the same header tactics and
                    // config, so it is the same for every line.
                    bool skuVerify = tacticsList.Exists(m => m.Equals(WorkflowTactics.料号校验)) ||
                        config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.入库登记 &&
                                                         m.StepTactics == WorkflowTactics.料号校验 &&
                                                         m.Enabled == Enabled.Yes);
                    if (skuVerify)
                    {
                        if (details[i].Sku.NotNull())
                        {
                            // A line's SKU must exist in SKU master data, and the line takes
                            // SkuName and PackKey from it. A missing SKU fails the creation; with
                            // an owned unit of work, everything added so far is left uncommitted.
                            SkuMasterDataEntity skuentity = await _skuMasterDataRepository.Find(m => m.Sku == details[i].Sku).FirstAsync();
                            if (skuentity == null)
                            {
                                return resultModel.Failed($"料号：[{details[i].Sku}]在料号主档没有维护");
                            }
                            details[i].SkuName = skuentity.SkuName;
                            details[i].PackKey = skuentity.PackKey;
                        }
                    }                    
                    // Without auto-binding, each detail is persisted here, after the SKU lookup,
                    // with its mapped quantities and status. With auto-binding, the detail is
                    // persisted in one of the binding branches below, after the received quantity
                    // and status are set. Either way, each line is added exactly once.
                    if (!autoBinding)
                    {
                        result = result && await _receiptdetailrepository.AddAsync(details[i], uow);
                    }
                    //绑定入库登记
                    if (autoBinding)
                    {
                        if (BindingReceipt)
                        {

                            // The line is stored as received: QtyReceived takes the expected
                            // quantity, and the status becomes 已收货 before the add.
                            details[i].QtyReceived = details[i].QtyExpected; // 收货数量
                            details[i].ReceiptDetailStatus = ReceiptDetailStatus.已收货;

                            result = result && await _receiptdetailrepository.AddAsync(details[i], uow);

                            //入库清单创建
                            PalletizeEntity palletize = new PalletizeEntity();

                            // Only the first pass writes the receipt-level palletize, mapped from
                            // the first input line. Its Qty is the sum of all lines' QtyExpected,
                            // so 4 and 6 give 10, and its ParentId is the header Id.
                            if (i == 0)
                            {
                                // 入库清单生成明细
                                palletize = _mapper.Map<PalletizeEntity>(model.ReceiptHeader.Details[0]);
                                palletize.WhseId = header.WhseId;
                                palletize.AreaId = header.AreaId;
                                palletize.ReceiptKey = header.ReceiptKey;
                                palletize.PalletizeKey = ((int)OrderPrefix.组盘单).ToInt() + IdHelper.NextId().ToString();
                                palletize.ConditionCode = QcFlag.合格;
                                palletize.ParentEntity = "Receipt";
                                palletize.ParentId = header.Id;
                                palletize.Qty = details.Sum(m => m.QtyExpected);
                                // Lottable03 is set only when the first line has an Lpn, as the
                                // receipt key, a hyphen and that Lpn.
                                if (details[i].Lpn.NotNull())
                                {
                                    palletize.Lottable03 = header.ReceiptKey + "-" + details[i].Lpn;
                                }
                                palletize.LocOfLoading = header.PlaceOfLoading;
                                palletize.SpecialFlag = header.SpecialFlag;
                                palletize.Executer = header.Executer;
                                result = result && await _palletizeRepository.AddAsync(palletize, uow);

                                // Every input line becomes a palletize detail under this
                                // palletize, linked by its Id and PalletizeKey.
                                IList<PalletizeDetailEntity> palletizedetails = (IList<PalletizeDetailEntity>)_mapper.Map<IEnumerable<PalletizeDetailEntity>>(model.ReceiptHeader.Details);

                                for (int j = 0; j < palletizedetails.Count; j++)
                                {
                                    palletizedetails[j].ParentId = palletize.Id;
                                    palletizedetails[j].PalletizeKey = palletize.PalletizeKey;
                                }

                                result = result && await _palletizeDetailRepository.AddAsync(palletizedetails.ToList(), uow);

                            }

                        }
                        else
                        {
                            //不绑入库登记时，系统自动生成一条入库登记
                            details[i].QtyReceived = details[i].QtyExpected; // 收货数量
                            details[i].ReceiptDetailStatus = ReceiptDetailStatus.已收货;

                            // 入库登记
                            result = result && await _receiptdetailrepository.AddAsync(details[i], uow);

                            //入库清单创建
                            IList<PalletizeEntity> palletizes = (IList<PalletizeEntity>)_mapper.Map<IEnumerable<PalletizeEntity>>(model.ReceiptHeader.Details);

                            // The input list is mapped again on every pass, and element i becomes
                            // this line's own palletize. It is parented to the detail by its Id
                            // (read after the detail's add), with the line's expected quantity as
                            // Qty and the header's QcFlag as condition code.
                            palletizes[i].WhseId = header.WhseId;
                            palletizes[i].AreaId = header.AreaId;
                            palletizes[i].ReceiptKey = header.ReceiptKey;
                            palletizes[i].PalletizeKey = ((int)OrderPrefix.组盘单).ToInt() + IdHelper.NextId().ToString();
                            palletizes[i].ConditionCode = header.QcFlag;
                            palletizes[i].ParentEntity = "ReceiptDetail";
                            palletizes[i].ParentId = details[i].Id;
                            palletizes[i].Qty = details[i].QtyExpected;
                            // Lottable03 is filled only for lines with an Lpn, as the receipt key,
                            // a hyphen and the line's Lpn.
                            if (details[i].Lpn.NotNull())
                            {
                                palletizes[i].Lottable03 = header.ReceiptKey + "-" + details[i].Lpn;
                            }
                            palletizes[i].LocOfLoading = header.PlaceOfLoading;
                            palletizes[i].SpecialFlag = header.SpecialFlag;
                            palletizes[i].Executer = header.Executer;

                            result = result && await _palletizeRepository.AddAsync(palletizes[i], uow);
                        }
                    }
                }

               
                // A "Receipt"/"Create" transmit log with the first line's Lpn joins the same unit
                // of work. Its outcome does not change result.
                await _utils.TransmitLog("Receipt", "Create", header.ReceiptKey, header.Id, header.WhseId, header.AreaId, details[0].Lpn, "", "", uow);

                // 出参
                receiptCreateDto.ReceiptHeader = _mapper.Map<ReceiptDto>(header);
                // The returned lines are mapped from the entities as stored, so defaulted storer
                // keys, line numbers, master-data names and received quantities all appear in the
                // output.
                receiptCreateDto.ReceiptHeader.Details = (List<ReceiptDetailDto>)_mapper.Map<IEnumerable<ReceiptDetailDto>>(details);

                // When the caller passed its own unit of work, committing is left to the caller.
                // An owned unit of work is committed only if every add reported success; otherwise
                // nothing is committed and the creation fails.
                if (!hasTran)
                {
                    if (result)
                        uow.Commit();
                }

                // A false result yields a failure even when the caller owns the unit of work; the
                // adds already made stay in that unit of work for the caller to handle.
                return result ? resultModel.Success(receiptCreateDto, "success") : resultModel.Failed("入库单创建失败");
            }
            catch (Exception ex)
            {
                return resultModel.Failed("入库清单创建执行异常=>" + ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }
        /// <summary>
        /// 入库单自动规划入库物流路线
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel<List<LogisticsTaskPath>>> GetReceiptPathRote(PalletizeEntity model)
        {
            // Builds the list of path segments for one palletize record. What is built depends on
            // which of its two locations are set.
            ResultModel<List<LogisticsTaskPath>> result = new ResultModel<List<LogisticsTaskPath>>();
            if (model is null)
            {
                return result.Failed("规划入库物流路线异常=>请求model为空");
            }


            List<LogisticsTaskPath> pathroutes = new List<LogisticsTaskPath>();
            // With neither a loading nor a discharge location, no route can be planned and the
            // call fails.
            if (model.LocOfLoading.IsNull() && model.LocOfDischarge.IsNull())
            {
                return result.Failed($"规划入库物流路线异常 =>组盘单【{model.PalletizeKey}】装货位置和卸货位置未维护");
            }
            else if (model.LocOfLoading.IsNull() || model.LocOfDischarge.IsNull())
            {
                if (model.LocOfLoading.NotNull())
                {
                    // 前置站点
                    LogisticsTaskPath path = new LogisticsTaskPath
                    {
                        EndStation = null
                    };
                    // With only a loading location, the single path starts at that station with
                    // Next true and no end station, which its caller fills in: without one,
                    // ReceiptLogisticsTask refuses the path as having no valid end station.
                    path.StartStation.StationType = StationType.站点;
                    path.StartStation.StationCode = model.LocOfLoading;
                    path.StartStation.Next = true;
                    pathroutes.Add(path);
                }
                else if (model.LocOfDischarge.NotNull())
                {
                    // 后置站点
                    LogisticsTaskPath path = new LogisticsTaskPath
                    {
                        EndStation = null
                    };
                    // With only a discharge location, the single segment starts at that location
                    // as a station group, with Next false. ReceiptLogisticsTask skips segments
                    // whose start has Next false, so this route alone produces no task there.
                    path.StartStation.StationType = StationType.站点组;
                    path.StartStation.StationCode = model.LocOfDischarge;
                    path.StartStation.Next = false;
                    pathroutes.Add(path);
                }
            }
            else
            {
                // With both locations set, the template key is the loading location, a hyphen and
                // the discharge location (A and B give "A-B"), resolved as an inbound path. A
                // failure message is passed on, and success with null data also fails.
                IResultModel<List<LogisticsTaskPath>> routesResult = await _pathRoute.ResolvePathTemplate(model.LocOfLoading + "-" + model.LocOfDischarge, PathType.入库);
                if (routesResult.Successful)
                {
                    if (routesResult.Data != null)
                    {
                        pathroutes = routesResult.Data;
                    }
                    else
                    {
                        return result.Failed($"规划入库物流路线异常=>出库路线解析异常，路径为空");
                    }

                }
                else
                {
                    return result.Failed($"规划入库物流路线异常=>{routesResult.Msg}");
                }
            }


            return result.Success(pathroutes, "success");
        }

        /// <summary>
        /// 获取入库站点清单
        /// </summary>
        /// <param name="logisticsTaskPath"></param>
        /// <returns></returns>
        public async Task<IResultModel<ReceiptStationListModel>> GetReceiptStationList(LogisticsTaskPath logisticsTaskPath)
        {
            // Returns the storage entry ports for a segment. Only a 末端路段 segment is resolved; 中间路段
            // and any other node type return success with an empty model.
            ResultModel<ReceiptStationListModel> result = new ResultModel<ReceiptStationListModel>();
            var ReceiptStationLists = new ReceiptStationListModel();
            if (logisticsTaskPath is null)
            {

                return result.Failed($"获取入库站点清单异常=>入参：【logisticsTaskPath】为空");
            }
            switch (logisticsTaskPath.NodeType)
            {
                case NodeType.中间路段:
                    break;
                case NodeType.末端路段:
                    //寻找进站口/出入库口
                    if (logisticsTaskPath.StartStation.StationType == StationType.站点)
                    {
                        // 进站口 
                        IList<LocationEntity> inStationLists = await _locationRepository.QueryAll(new LocationQueryModel
                        {
                            StationCode = logisticsTaskPath.StartStation.StationCode,
                            Enabled = Enabled.Yes
                        });
                        // Entry stations are enabled locations with this station code, typed 出入口
                        // or 出库口, whose ExAreaType is 入库暂存区.
                        var inStationList = inStationLists.Where(t => (t.LocationType == LocationType.出入口 || t.LocationType == LocationType.出库口) && t.ExAreaType == AreaType.入库暂存区).ToList();

                        if (inStationList.Count == 0)
                            return result.Failed("路线模板解析异常=>站点区站点【" + logisticsTaskPath.StartStation.StationCode + "】，不存在或站点类型不是入库口或出入口");

                        // Only the first entry station's Layer and Group are used. The storage
                        // ports are the enabled locations in that same layer and group, of the
                        // same two types, whose ExAreaType is not 入库暂存区.
                        IList<LocationEntity> inPortLists = await _locationRepository.QueryAll(new LocationQueryModel
                        {
                            Layer = inStationList[0].Layer,
                            Group = inStationList[0].Group,
                            Enabled = Enabled.Yes
                        });

                        var inPortList = inPortLists.Where(t => (t.LocationType == LocationType.出入口 || t.LocationType == LocationType.出库口) && t.ExAreaType != AreaType.入库暂存区).ToList();
                        if (inPortList.Count == 0)
                            return result.Failed("路线模板解析异常=>路线组【" + inStationList[0].Group + "】，层【" + inStationList[0].Layer.ToString() + "】,找不到存储区入库口");
                        ReceiptStationLists.InPorts = inPortList;
                    }
                    else if (logisticsTaskPath.StartStation.StationType == StationType.站点组)
                    {
                        // 站点组代码须为纯数字
                        Regex regex = new Regex(@"^[0-9]*$");
                        // The station group code must be digits only. Because the pattern uses *,
                        // an empty code also matches.
                        if (!regex.IsMatch(logisticsTaskPath.StartStation.StationCode))
                        {
                            return result.Failed("路线模板解析异常=>站点组【" + logisticsTaskPath.StartStation.StationCode + "】，应为纯数字字符");
                        }

                        //获取站点组所有成员
                        IList<LocationEntity> inStationLists = await _locationRepository.QueryAll(new LocationQueryModel
                        {
                            Grid = logisticsTaskPath.StartStation.StationCode,
                            Enabled = Enabled.Yes
                        });

                        // 进站口 
                        var inStationList = inStationLists.Where(t => t.ExAreaType == AreaType.入库暂存区 && (t.LocationType == LocationType.出入口 || t.LocationType == LocationType.出库口)).ToList();

                        // A group whose members include no enabled 出入口 or 出库口 location in 入库暂存区
                        // fails here.
                        if (inStationList.Count == 0)
                            return result.Failed("路线模板解析异常=>站点组【" + logisticsTaskPath.StartStation.StationCode + "】，没有绑定站点或站点类型不是入库口或出入口");

                        // Each distinct (Layer, Group) pair among the entry stations is queried
                        // once; members on (1, A), (1, A) and (2, A) give two queries. Pairs
                        // without storage ports are skipped, and the call fails only when no pair
                        // yields any.
                        var stationGroupLayer = (from m in inStationList select new { m.Layer, m.Group }).Distinct().ToList();

                        foreach (var item in stationGroupLayer)
                        {
                            IList<LocationEntity> inPortLists = await _locationRepository.QueryAll(new LocationQueryModel
                            {
                                Layer = item.Layer,
                                Group = item.Group,
                                Enabled = Enabled.Yes
                            });

                            var inPortList = inPortLists.Where(t => (t.LocationType == LocationType.出入口 || t.LocationType == LocationType.出库口) && t.ExAreaType != AreaType.入库暂存区).ToList();
                            if (inPortList.Count == 0)
                                continue;
                            ReceiptStationLists.InPorts.AddRange(inPortList);
                        }

                        if (ReceiptStationLists.InPorts.Count == 0)
                        {
                            return result.Failed("路线模板解析异常=>站点组【" + logisticsTaskPath.StartStation.StationCode + "】，找不到存储区出库口");
                        }

                    }
                    else if (logisticsTaskPath.StartStation.StationType == StationType.巷道)
                    {
                        // For a 巷道 start, every enabled location with this station code whose
                        // AreaType (not ExAreaType) is not 入库暂存区 becomes an InPort directly.
                        IList<LocationEntity> inStationLists = await _locationRepository.Find(m => m.StationCode == logisticsTaskPath.StartStation.StationCode && m.AreaType != AreaType.入库暂存区 && m.Enabled == Enabled.Yes).ToListAsync();
                        var inStationList = inStationLists.ToList();

                        if (inStationList.Count == 0)
                            return result.Failed("路线模板解析异常=>存储区站点【" + logisticsTaskPath.StartStation.StationCode + "】，不存在");

                        ReceiptStationLists.InPorts = inStationList;

                    }
                    break;
            }
            // A 末端路段 segment whose start station type is none of the three handled types also
            // returns success with no ports.
            return result.Success(ReceiptStationLists, "success");
        }

        /// <summary>
        /// 入库生成调度任务
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> ReceiptLogisticsTask(ReceiptLogisticsTaskModel model, List<LogisticsTaskWay> _logisticsTaskWays = null, IUnitOfWork? uow = null)
        {
            // The task-way list may be shared across calls. Each task created here is appended to
            // it, so a later call with the same list skips tasks it already holds.
            if (_logisticsTaskWays == null)
                _logisticsTaskWays = new List<LogisticsTaskWay>();
            string group = string.Empty;
            bool result = true;
            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            try
            {
                // An empty path list fails before any station is looked up.
                if (!model.LogisticsTaskPaths.Any())
                {
                    return ResultModel.Failed($"入库调度任务创建执行异常=>入库物流路线为空");
                }

                if (model is null)
                {
                    return ResultModel.Failed($"入库调度任务创建执行异常=>请求实体为空");
                }

                // Segments are handled in list order. A segment whose start station has Next false
                // creates nothing and is skipped.
                for (int i = 0; i < model.LogisticsTaskPaths.Count; ++i)
                {
                    var node = model.LogisticsTaskPaths[i];
                    PathStation start = model.LogisticsTaskPaths[i].StartStation;
                    PathStation end = model.LogisticsTaskPaths[i].EndStation;
                    if (!start.Next)
                        continue;
                    // Both stations must resolve to location entities; a missing start or end
                    // fails the whole call, and an owned unit of work is left uncommitted.
                    var (startStationEntity, endStationEntity) = await _pathRoute.GetStationEntity(node);

                    if (startStationEntity == null)
                        return ResultModel.Failed($"入库调度任务创建执行异常=>站点代码【{start.StationCode}】，站点类型【{start.StationType.ToDescription()}】找不到有效的站点数据");
                    if (endStationEntity == null)
                        return ResultModel.Failed($"入库调度任务创建执行异常=>站点代码【{end?.StationCode}】，站点类型【{end?.StationType.ToDescription()}】找不到有效的站点数据");

                    // When model.Group is empty, a new group id is generated for each segment, so
                    // segments of one call share a group only when model.Group is given.
                    if (model.Group.IsNull())
                        group = IdHelper.NextId().ToString();
                    else
                    {
                        group = model.Group;
                    }
                    // GroupPriority is nullable, so Max over an empty list gives null and
                    // GetValueOrDefault turns it into 0. Otherwise the largest GroupPriority
                    // already in the list is used.
                    int groupPriority = _logisticsTaskWays.Max(t => t.GroupPriority).GetValueOrDefault();

                    // These are base values for the task. The device branch below overwrites
                    // device, type, target device, locations and group priority; the priority
                    // comes from the start station's PickOrder.
                    var logisticsTaskAddModel = new LogisticsTaskAddModel
                    {
                        WhseId = endStationEntity.WhseId,
                        AreaId = endStationEntity.AreaId,
                        LogisticsDevice = LogisticsDevice.自动上料,
                        Lpn = model.PalletizeEntity.Lpn,
                        ContainerType = model.PalletizeEntity.ContainerType,
                        SourceOrder = model.PalletizeEntity.ReceiptKey,
                        LogisticsType = LogisticsType.库间搬运,
                        Group = group,
                        GroupPriority = 0,
                        Priority = startStationEntity.PickOrder,
                        DoDevice = 0,
                        LocFrom = startStationEntity.Id,
                        LocTo = endStationEntity.Id,
                        StartTime = DateTimeHelper.DefaultTime,
                        FinishTime = DateTimeHelper.DefaultTime,
                        LogisticsStatus = LogisticsStatus.已创建任务,
                        RefTaskId = model.RefTaskId,
                        Enabled = Enabled.Yes,
                        Udf01 = model.Udf01,
                        Udf02 = model.Udf02,
                        Udf03 = model.Udf03
                    };

                    // The default device is the one recorded for the start station, and it decides
                    // which branch below runs, unless the final-segment facility lookup replaces
                    // it.
                    LogisticsDevice logisticsDevice = await _utils.GetLogisticsDeviceIn(startStationEntity.Id);
                    LogisticsType logisticsType = LogisticsType.物流路线;

                    // The last segment in the list is typed 物流路线; every earlier segment is typed
                    // 库间搬运.
                    if (i == model.LogisticsTaskPaths.Count - 1)
                    {
                        logisticsType = LogisticsType.物流路线;
                    }
                    else
                    {
                        logisticsType = LogisticsType.库间搬运;
                    }

                    // 卸货口特殊处理：按设备地址设备
                    int doDevice = 0;
                    // Only when the last segment is a 末端路段 is the put-away facility looked up by
                    // the end station's area and lane. A failed lookup fails the call.
                    if (i == model.LogisticsTaskPaths.Count - 1 && model.LogisticsTaskPaths[i].NodeType == NodeType.末端路段)
                    {
                        var putawayFacilityResult = await _utils.GetFacility(endStationEntity.AreaId, endStationEntity.Lane);
                        if (!putawayFacilityResult.Successful)
                        {
                            result = false;
                            return ResultModel.Failed($"查找上架设备信息异常=>入库单号【{model.PalletizeEntity.ReceiptKey}】,{putawayFacilityResult.Msg}");
                        }
                        else
                        {
                            if (null != putawayFacilityResult.Data)
                            {
                                // Only the first facility returned is used: 堆垛机 maps to the
                                // stacker device, 输送线 to 自动上料, 升降机 to 人工, and any other type to
                                // 机械手. Its Id becomes the target device number.
                                logisticsDevice = putawayFacilityResult.Data[0].FacilityType switch
                                {
                                    FacilityType.堆垛机 => LogisticsDevice.堆垛机,
                                    FacilityType.输送线 => LogisticsDevice.自动上料,
                                    FacilityType.升降机 => LogisticsDevice.人工,
                                    _ => LogisticsDevice.机械手
                                };
                                doDevice = putawayFacilityResult.Data[0].Id.ToInt();
                            }
                        }


                    }
                    // Each device creates at most one task per start, end and, except for 自动上料,
                    // Lpn already present in the task-way list. 人工 creates no task, and any other
                    // device fails the call.
                    switch (logisticsDevice)
                    {
                        case LogisticsDevice.堆垛机:
                            if (!_logisticsTaskWays.Exists(m => m.LogisticsDevice == LogisticsDevice.堆垛机 && m.From == startStationEntity.Id && m.To == endStationEntity.Id && m.Lpn == model.PalletizeEntity.Lpn))
                            {
                                logisticsTaskAddModel.AreaId = endStationEntity.AreaId;
                                logisticsTaskAddModel.LogisticsDevice = LogisticsDevice.堆垛机;
                                logisticsTaskAddModel.LogisticsType = logisticsType;
                                logisticsTaskAddModel.DoDevice = doDevice;
                                logisticsTaskAddModel.LocFrom = startStationEntity.Id;
                                logisticsTaskAddModel.LocTo = endStationEntity.Id;
                                // GroupPriority counts down from 100 by the largest existing group
                                // priority plus the segment index. With a largest value of 3 and i
                                // = 2, this task gets 100 - 5 = 95.
                                logisticsTaskAddModel.GroupPriority = 100 - (groupPriority + i);
                                var logisticsTaskEntity = _mapper.Map<LogisticsTaskEntity>(logisticsTaskAddModel);
                                result = result && await _logisticsTaskRepository.AddAsync(logisticsTaskEntity, uow);

                                LogisticsTaskWay logisticsTaskWay = _mapper.Map<LogisticsTaskWay>(logisticsTaskEntity);
                                _logisticsTaskWays.Add(logisticsTaskWay);
                            }
                            break;
                        case LogisticsDevice.机械手:
                            if (!_logisticsTaskWays.Exists(m => m.LogisticsDevice == LogisticsDevice.机械手 && m.From == startStationEntity.Id && m.To == endStationEntity.Id && m.Lpn == model.PalletizeEntity.Lpn))
                            {
                                logisticsTaskAddModel.AreaId = endStationEntity.AreaId;
                                logisticsTaskAddModel.LogisticsDevice = LogisticsDevice.机械手;
                                logisticsTaskAddModel.LogisticsType = logisticsType;
                                // The 机械手 task always gets DoDevice 0, even when a facility was
                                // found for the final segment.
                                logisticsTaskAddModel.DoDevice = 0;
                                logisticsTaskAddModel.LocFrom = startStationEntity.Id;
                                logisticsTaskAddModel.LocTo = endStationEntity.Id;
                                logisticsTaskAddModel.GroupPriority = 100 - (groupPriority + i);
                                var logisticsTaskEntity = _mapper.Map<LogisticsTaskEntity>(logisticsTaskAddModel);
                                result = result && await _logisticsTaskRepository.AddAsync(logisticsTaskEntity, uow);

                                LogisticsTaskWay logisticsTaskWay = _mapper.Map<LogisticsTaskWay>(logisticsTaskEntity);
                                _logisticsTaskWays.Add(logisticsTaskWay);
                            }
                            break;
                        case LogisticsDevice.自动上料:

                            // For 自动上料, the duplicate check ignores the Lpn, so any second task
                            // between the same two stations is skipped, whichever pallet it
                            // carries.
                            if (!_logisticsTaskWays.Exists(m => m.LogisticsDevice == LogisticsDevice.自动上料 && m.From == startStationEntity.Id && m.To == endStationEntity.Id))
                            {
                                logisticsTaskAddModel.AreaId = endStationEntity.AreaId;
                                logisticsTaskAddModel.LogisticsDevice = LogisticsDevice.自动上料;
                                logisticsTaskAddModel.LogisticsType = logisticsType;
                                logisticsTaskAddModel.DoDevice = doDevice;
                                logisticsTaskAddModel.LocFrom = startStationEntity.Id;
                                logisticsTaskAddModel.LocTo = endStationEntity.Id;
                                logisticsTaskAddModel.GroupPriority = 100 - (groupPriority + i);
                                var logisticsTaskEntity = _mapper.Map<LogisticsTaskEntity>(logisticsTaskAddModel);
                                result = result && await _logisticsTaskRepository.AddAsync(logisticsTaskEntity, uow);

                                LogisticsTaskWay logisticsTaskWay = _mapper.Map<LogisticsTaskWay>(logisticsTaskEntity);
                                _logisticsTaskWays.Add(logisticsTaskWay);
                            }
                            break;
                        case LogisticsDevice.人工:
                            break;
                        default:
                            // An unsupported device fails the whole call. Tasks already added in
                            // this call stay uncommitted when the unit of work is owned here.
                            return ResultModel.Failed($"入库调度任务创建执行异常=>路线站点【{start}】绑定定的上料方式不支持");
                    }
                }

                // With an owned unit of work, tasks are committed only if every add succeeded. A
                // caller-supplied one is left for the caller to commit.
                if (!hasTran)
                {
                    if (result)
                        uow.Commit();
                }
                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                // On any exception, the full exception text is returned, and an owned unit of work
                // is disposed in finally without a commit.
                result = false;
                return ResultModel.Failed("入库调度任务创建执行异常=>" + ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }

        /// <summary>
        /// 组盘任务清单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> PalletizeTaskList(ReceiptQueryModel model)
        {
            IList<ReceiptEntity> list = await _repository.PalletizeTaskList(model);

            // Only rows with a positive Qty are kept. Total is still taken from model.TotalCount
            // rather than from the number of rows kept.
            var newList = list.Where(t => t.Qty > 0);

            QueryResultModel<PalletizeTaskListDto> result = new QueryResultModel<PalletizeTaskListDto>()
            {
                Rows = (IList<PalletizeTaskListDto>)_mapper.Map<IEnumerable<PalletizeTaskListDto>>(newList),
                Total = model.TotalCount,
            };
            return ResultModel.Success(result);
        }


        /// <summary>
        /// 组盘任务清单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> PalletizeTaskData(ReceiptQueryModel model)
        {
            IList<ReceiptEntity> list = await _repository.PalletizeTaskList(model);

            // Rows need a positive Qty and a non-empty Ctn, and only the first row of each Ctn is
            // kept, so rows with Ctn A, A and B yield two rows. Total again comes from
            // model.TotalCount.
            var newList = (list.Where(t => t.Qty > 0 && t.Ctn != "" && t.Ctn != null)
                .GroupBy(t => t.Ctn).Select(t => t.First())).ToList();


            QueryResultModel<PalletizeTaskListDto> result = new QueryResultModel<PalletizeTaskListDto>()
            {
                Rows = (IList<PalletizeTaskListDto>)_mapper.Map<IEnumerable<PalletizeTaskListDto>>(newList),
                Total = model.TotalCount,
            };
            return ResultModel.Success(result);
        }
    }
}
