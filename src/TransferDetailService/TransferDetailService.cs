/*
 * Manages transfer lines through the detail repository: paged query, add, soft delete, loading for
 * edit, and update. Add first looks up the parent transfer. It copies the parent's id and key onto
 * the mapped line, numbers the line after the existing ones, and stamps a new reference lot and a
 * pending status. Edit maps a stored line to the update model, which Update later maps back onto
 * the stored entity.
 */
using System.Linq;
using SysaTro.Module.Wms.Domain.Transfer;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.TransferDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.TransferDetail;
using SysaTro.Module.Wms.Domain.TransferDetail.Models;

namespace SysaTro.Module.Wms.Application.TransferDetailService
{
    public class TransferDetailService : ITransferDetailService
    {
        private readonly IMapper _mapper;
        private readonly ITransferDetailRepository _repository;
        private readonly ITransferRepository _transferRepository;

        public TransferDetailService(IMapper mapper, ITransferDetailRepository repository, ITransferRepository transferRepository)
        {
            _mapper = mapper;
            _repository = repository;
            _transferRepository = transferRepository;
        }

        public async Task<IResultModel> Query(TransferDetailQueryModel model)
        {
            // Rows is assigned before Total, so the repository query has finished before
            // model.TotalCount is read.
            var result = new QueryResultModel<TransferDetailEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(TransferDetailAddModel model)
        {
            // The line must belong to an existing transfer; with an unknown ParentId nothing is
            // stored.
            var entity = await _transferRepository.GetAsync(model.ParentId);
            if (entity == null) return ResultModel.NotExists;
            // The new line number is one above the highest line already stored under this parent;
            // a transfer with no lines yet counts as 0, so its first line gets 1.
            var line= _repository.Find(m=> m.ParentId == model.ParentId,true).Max(t => (short?)t.TransferLine) ?? 0;
            var details = _mapper.Map<TransferDetailEntity>(model);  
            if (details == null) return ResultModel.NotExists;  
            // Each line gets a newly generated id as its reference lot, and its parent id and key
            // come from the stored transfer.
            var reflot =  IdHelper.NextId().ToString();
            details.ParentId = entity.Id;
            details.RefLot =reflot;
            details.TransferKey = entity.TransferKey;
            details.TransferLine = (short)(line + 1);
            details.TransferDetailStatus = Domain.EnumCommon.TransferDetailStatus.PENDING;
            var result = await _repository.AddAsync(details);
            return ResultModel.Result(result);
        }
        
        public async Task<IResultModel> Delete(long id)
        {
            // Only the id is used; no parent or status check is made before the soft delete.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }
        
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<TransferDetailUpdateModel>(entity);
            return ResultModel.Success(model);
        }
        
        public async Task<IResultModel> Update(TransferDetailUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // Copies the update model's values onto the loaded entity in place, so that entity is
            // the one saved.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
