/*
 * Implements the palletize-detail operations over a repository, using AutoMapper to convert
 * between entities and view models. Edit and Update both look the record up by id first and return
 * NotExists when it is absent. The update model that Edit returns has the same shape that Update
 * accepts. Repository booleans become results through ResultModel.Result.
 */
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.PalletizeDetail.Models;
using System;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.PalletizeDetailService
{
    public class PalletizeDetailService : IPalletizeDetailService
    {
        private readonly IMapper _mapper;
        private readonly IPalletizeDetailRepository _repository;
        public PalletizeDetailService(IMapper mapper, IPalletizeDetailRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }

        public async Task<IResultModel> Query(PalletizeDetailQueryModel model)
        {
            // The initializer assigns in order, so Rows is awaited before Total reads
            // model.TotalCount. Total comes from the query model, not from a count of Rows.
            var result = new QueryResultModel<PalletizeDetailEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(PalletizeDetailAddModel model)
        {
            var entity = _mapper.Map<PalletizeDetailEntity>(model);
            bool result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(long id)
        {
            // Uses the repository's soft delete rather than a physical delete; a false return
            // becomes a failed result.
            bool result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<PalletizeDetailUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(PalletizeDetailUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // Maps onto the already loaded entity in place, so entity members that the update
            // model does not map keep their stored values.
            _mapper.Map(model, entity);

            bool result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
