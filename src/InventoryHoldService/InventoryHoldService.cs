/*
 * Provides the list, create, soft delete, load-for-edit and update operations for inventory holds.
 * The constructor injects one AutoMapper instance and one hold repository, and every method shares
 * them. Each request goes between a view model and an InventoryHoldEntity through the repository,
 * and each method returns its outcome as an IResultModel. Update repeats the lookup that Edit does
 * and then writes the changes onto the stored record.
 */
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.InventoryHoldService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryHold;
using SysaTro.Module.Wms.Domain.InventoryHold.Models;

namespace SysaTro.Module.Wms.Application.InventoryHoldService
{
    public class InventoryHoldService : IInventoryHoldService
    {
        private readonly IMapper _mapper;
        private readonly IInventoryHoldRepository _repository;

        public InventoryHoldService(IMapper mapper, IInventoryHoldRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }


        /// <summary>
        /// 查询库存冻结列表
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> Query(InventoryHoldQueryModel model)
        {
            // Object initializer members run in order, so Total is read from the query model only
            // after the awaited repository query finishes. Any count that the query writes into
            // TotalCount is therefore the count returned.
            var result = new QueryResultModel<InventoryHoldEntity>()
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }


        /// <summary>
        /// 新增库存冻结
        /// </summary>
        /// <param name="model">库存冻结</param>
        /// <returns></returns>
        public async Task<IResultModel> Add(InventoryHoldAddModel model)
        {
            // This builds a new entity from the add model. Entity members that the mapping leaves
            // unfilled keep the entity's own defaults.
            var entity = _mapper.Map<InventoryHoldEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 删除库存冻结
        /// </summary>
        /// <param name="id">库存冻结ID</param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            //删除如果要记录删除人和时间 =》用软删除
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }




        /// <summary>
        /// 修改库存冻结
        /// </summary>
        /// <param name="id">库存冻结ID</param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            InventoryHoldEntity entity = await _repository.GetAsync(id);
            // An unknown id returns NotExists and does not map a null entity.
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<InventoryHoldUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 修改库存冻结
        /// </summary>
        /// <param name="model">库存冻结</param>
        /// <returns></returns>
        public async Task<IResultModel> Update(InventoryHoldUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // The request is copied onto the loaded instance, not a new one. Entity members that
            // have no counterpart in the update model keep their stored values.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
