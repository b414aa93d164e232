/*
 * Handles inventory detail rows through the detail repository and AutoMapper. Query returns the
 * repository's rows with the total read from the query model, and Add maps the add model to a new
 * entity and saves it. Delete is a soft delete by id. Edit loads one row and hands it back as an
 * update model. Update loads the stored row, returns NotExists when it is absent, copies the
 * posted values over it and saves it.
 */
using AutoMapper;
using SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.Inventory;
using System;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.InventoryDetail.Models;

namespace SysaTro.Module.Wms.Application.InventoryDetailService
{
    public class InventoryDetailService : IInventoryDetailService
    {
        private readonly IMapper _mapper;
        private readonly IInventoryDetailRepository _repository;

        private readonly IInventoryRepository _inventoryRepository;

        public InventoryDetailService(IMapper mapper, IInventoryDetailRepository repository, IInventoryRepository inventoryRepository)
        {
            _mapper = mapper;
            _repository = repository;
            _inventoryRepository = inventoryRepository;
        }

        public async Task<IResultModel> Query(InventoryDetailQueryModel model)
        {
            var result = new QueryResultModel<InventoryDetailEntity>();
            result.Rows = await _repository.Query(model);
            // Read after the awaited query, so a count the repository places on the model is the
            // one reported.
            result.Total = model.TotalCount;
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(InventoryDetailAddModel model)
        {
            var entity = _mapper.Map<InventoryDetailEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(long id)
        {
            // The soft delete result goes straight to ResultModel.Result; unlike Edit and Update,
            // no lookup comes first.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null)
                return ResultModel.NotExists;

            var model = _mapper.Map<InventoryDetailUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(InventoryDetailUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null)
                return ResultModel.NotExists;

            // Mapping into the existing entity keeps members the update model does not have, then
            // UpdateAsync stores the merged row.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
