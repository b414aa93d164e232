/*
 * Application service for transmit-log records that sits between callers and the repository.
 * AutoMapper turns view models into entities and back, and every outcome is wrapped in a result
 * model. Edit and Update load by id first and return NotExists when nothing is found. Export runs
 * the same query as the list view and then hands the rows to the Excel handler.
 */
using AutoMapper;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Domain.TransmitLog.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.TransmitLogService
{
    public class TransmitLogService : ITransmitLogService
    {
        private readonly IMapper _mapper = null;
        private readonly ITransmitLogRepository _repository = null;

        private readonly IExcelHandler _excelHandler;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="repository"></param>
        public TransmitLogService(IMapper mapper, ITransmitLogRepository repository, IExcelHandler excelHandler)
        {
            _mapper = mapper;
            _repository = repository;
            _excelHandler = excelHandler;
        }

        public async Task<IResultModel> Query(TransmitLogQueryModel model)
        {
            // Object initializers assign in written order, so Total is read from the model only
            // after the awaited query has run with that model.
            QueryResultModel<TransmitLogEntity> queryResult = new QueryResultModel<TransmitLogEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(queryResult);
        }

        public async Task<IResultModel> Add(ViewModels.TransmitLogAddModel model)
        {
            var entity = _mapper.Map<TransmitLogEntity>(model);
            var result = await _repository.AddAsync(entity);
            // The raw repository result is passed to ResultModel.Result, which turns it into a
            // success or failure result.
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(long id)
        {
            // The record is soft-deleted by id with no existence check here; the outcome depends
            // only on the repository's result.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            // The entity is mapped to an update model so the caller gets an editable form that
            // includes the Id.
            var model = _mapper.Map<ViewModels.TransmitLogUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(ViewModels.TransmitLogUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // The form is mapped onto the loaded entity rather than a new one. Because the update
            // map is unconditional, a null or empty field in the form overwrites the stored value.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel<Lib.Utils.Core.Result.ExcelExportResultModel>> ExportLocation(TransmitLogQueryModel model)
        {
            var result = new ResultModel<Lib.Utils.Core.Result.ExcelExportResultModel>();

            // The query runs before the limit check, so the export count flag is read from the
            // model after the repository has used it.
            var list = await _repository.Query(model);

            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed($"导出数据不能超过{model.ExportCountLimit}条");
            }

            // The model's export settings and the queried rows go to the Excel handler, and its
            // output is wrapped as a success.
            return result.Success(_excelHandler.Export(model.Export, list), "success");

        }
    }
}
