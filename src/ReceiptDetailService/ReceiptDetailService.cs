/*
 * Provides add, query, edit, update and soft-delete operations for receipt lines, wrapping each
 * repository outcome in an IResultModel. Add links each new line to an existing receipt header. It
 * reads the header, works out the next line number, maps the submitted model, then fills the name
 * and pack key from the SKU master when a match exists. It finishes by copying the header's
 * identifiers. Edit returns the same model shape that Update later accepts.
 */
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.ReceiptDetail.Models;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService
{
    /// <summary>
    /// 入库单明细服务接口实现
    /// </summary>
    public class ReceiptDetailService : IReceiptDetailService
    {
        private readonly IMapper _mapper;
        private readonly IReceiptDetailRepository _repository;
        private readonly IReceiptRepository _receiptRepository;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;

        private readonly WmsDbContext _dbContext;
        public ReceiptDetailService(IMapper mapper, IReceiptDetailRepository repository, IReceiptRepository receiptRepository, WmsDbContext dbContext, ISkuMasterDataRepository skuMasterDataRepository)
        {
            _mapper = mapper;
            _repository = repository;
            _receiptRepository = receiptRepository;
            _dbContext = dbContext;
            _skuMasterDataRepository = skuMasterDataRepository;
        }

        /// <summary>
        /// 查询分页数据
        /// </summary>
        /// <param name="model">查询条件</param>
        public async Task<IResultModel> Query(ReceiptDetailQueryModel model)
        {
            // Object initializers run in order, so the rows are fetched before TotalCount is read.
            // Any count the repository writes into the model during Query is the one returned.
            QueryResultModel<ReceiptDetailEntity> result = new()
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };

            return ResultModel.Success(result);
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model">提交的实体</param>
        public async Task<IResultModel> Add(ReceiptDetailAddModel model)
        {
            // New lines are numbered one past the largest ReceiptLine under this header. For
            // example, existing lines 1, 2 and 5 give 6. With no existing lines, numbering starts
            // at 1.
            var entity = await _receiptRepository.GetAsync(model.ParentId);
            // A missing header stops the add before numbering or mapping, so no line is created
            // without a parent.
            if (entity == null) return ResultModel.NotExists;
            //查询该入库单的入库单明细中最大行号
            short line = _repository.Find(m => m.ParentId == model.ParentId).Max(t => (short?)t.ReceiptLine) ?? 0;
            var details = _mapper.Map<ReceiptDetailEntity>(model);
            // A null from the mapper is reported the same way as a missing header.
            if (details == null) return ResultModel.NotExists;

            //根据传入的sku在物料数据中查询到物料名称，单位换算信息
            var skuentity = await _skuMasterDataRepository.Find(m => m.Sku == model.Sku).ToListAsync();
            // With no master record, SkuName and PackKey keep whatever the mapping produced. With
            // several matching records, the first one returned supplies both values.
            if (skuentity.Count > 0)
            {
                details.SkuName = skuentity.FirstOrDefault().SkuName;
                details.PackKey = skuentity.FirstOrDefault().PackKey;
            }

            // These header values are assigned after mapping, so they override anything the
            // submitted model carried for the same fields.
            details.ParentId = entity.Id;
            details.ReceiptKey = entity.ReceiptKey;
            details.StorerKey = entity.StorerKey;
            // The sum is cast back to short. In an unchecked context, a current maximum of 32767
            // would become -32768.
            details.ReceiptLine = (short)(line + 1);
            // Every new line starts as Created, whatever status the submitted model held.
            details.ReceiptDetailStatus = ReceiptDetailStatus.Created;//默认未收货
            bool result = await _repository.AddAsync(details);

            return ResultModel.Result(result);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">要删除的Id</param>
        public async Task<IResultModel> Delete(long id)
        {
            // The repository's boolean outcome becomes the success or failure result.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 获取编辑实体
        /// </summary>
        /// <param name="id">编号</param>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            // Converts the entity into the update model, so the caller can edit it and pass it
            // back to Update.
            var model = _mapper.Map<ReceiptDetailUpdateModel>(entity);
            return ResultModel.Success(model);
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">实体对象</param>
        public async Task<IResultModel> Update(ReceiptDetailUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // Maps onto the loaded entity rather than a new instance, so UpdateAsync saves the
            // existing record under its original Id.
            _mapper.Map(model, entity);
            bool result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 查询出入库单详情
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryReciptDetailAsync(string sku)
        {
            var data = await this._repository.QueryReciptDetailAsync(sku);
            // Total is the number of rows returned, not a paged count.
            QueryResultModel<ReceiptDetailModel> result = new()
            {
                Rows = _mapper.Map<IList<ReceiptDetailModel>>(data),
                Total = data.Count
            };
            return ResultModel.Success(result);
        }
        /// <summary>
        /// 查询入库单
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryDGAsync(string sku)
        {
            var data = await this._repository.QueryDGAsync(sku);
            // Rows are passed through as the repository returns them, with no mapping.
            QueryResultModel<PalletCombinationModel> result = new()
            {
                Rows = data,
                Total = data.Count
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 根据入库单编号查询明细
        /// </summary>
        /// <param name="key">入库单编号</param>
        /// <returns></returns>
        public async Task<IResultModel> QueryByReceiptKey(string key)
        {
            // Exact match on ReceiptKey, returning every matching line without paging.
            var data = await this._repository.Find(d => d.ReceiptKey == key).ToListAsync();
            QueryResultModel<ReceiptDetailEntity> result = new()
            {
                Rows = data,
                Total = data.Count
            };
            return ResultModel.Success(result);
        }
    }
}
