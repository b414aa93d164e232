/*
 * Runs query, add, soft delete, edit-load and update for container master data, moving view models
 * through AutoMapper to and from the repository and wrapping each outcome in a result model. Add
 * and Update turn input models into entities, while Edit turns a stored entity back into an update
 * model for a form. Edit and Update look the record up by id first and return NotExists when it is
 * missing, before any mapping or saving.
 */
using AutoMapper;
using SysaTro.Module.Wms.Application.ContainerMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.ContainerMasterData;
using System;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Domain.ContainerMasterData.Models;
namespace SysaTro.Module.Wms.Application.ContainerMasterDataService
{
    public class ContainerMasterDataService : IContainerMasterDataService
    {
        private readonly IMapper _mapper;
        private readonly IContainerMasterDataRepository _repository;

        public ContainerMasterDataService(IMapper mapper, IContainerMasterDataRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }

        public async Task<IResultModel> Query(ContainerMasterDataQueryModel model)
        {
            var result = new QueryResultModel<ContainerMasterDataEntity>();
            result.Rows = await _repository.Query(model);
            // Total is read from the query model only after the repository call has been awaited,
            // so any count that call writes onto the model is the one returned.
            result.Total = model.TotalCount;
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(ContainerMasterDataAddModel model)
        {
            var entity = _mapper.Map<ContainerMasterDataEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(long id)
        {
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null)
                return ResultModel.NotExists;

            var model = _mapper.Map<ContainerMasterDataUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(ContainerMasterDataUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null)
                return ResultModel.NotExists;

            // The mapper writes onto the loaded entity in place, so members the update model lacks
            // keep their stored values when UpdateAsync saves it.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
