/*
 * Serves facility records. Query wraps the repository's rows and total in a success result, and
 * Add maps the add model into a new entity before saving it. Delete soft-deletes by id. Edit
 * returns the stored facility as an update model so a form can be filled. Update loads the entity
 * first, returning NotExists when none is found, then copies the posted values over it and saves.
 */
using AutoMapper;
using SysaTro.Module.Wms.Application.FacilityService.ViewModels;
using SysaTro.Module.Wms.Domain.Facility;
using System;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Domain.Facility.Models;
namespace SysaTro.Module.Wms.Application.FacilityService
{
    public class FacilityService : IFacilityService
    {
        private readonly IMapper _mapper;
        private readonly IFacilityRepository _repository;

        public FacilityService(IMapper mapper, IFacilityRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }

        public async Task<IResultModel> Query(FacilityQueryModel model)
        {
            var result = new QueryResultModel<FacilityEntity>();
            result.Rows = await _repository.Query(model);
            // Total is taken from the model after the awaited query, so any count the repository
            // sets on it is included.
            result.Total = model.TotalCount;
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(FacilityAddModel model)
        {
            var entity = _mapper.Map<FacilityEntity>(model);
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

            var model = _mapper.Map<FacilityUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(FacilityUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null)
                return ResultModel.NotExists;

            // The values are copied onto the tracked entity rather than into a new object, so
            // fields the update model does not carry are kept.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
