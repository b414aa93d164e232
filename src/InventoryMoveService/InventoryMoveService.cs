/*
 * Provides the list, create, soft delete, load-for-edit and update operations for inventory moves,
 * with the same flow as the hold service. Each method works through one injected mapper and one
 * move repository. The model-to-entity conversions follow the maps in this module's MapperConfig.
 * Update and Edit both look up the record by id first and return NotExists when it is absent.
 */
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.InventoryMoveService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryMove;
using SysaTro.Module.Wms.Domain.InventoryMove.Models;

namespace SysaTro.Module.Wms.Application.InventoryMoveService
{
    public class InventoryMoveService : IInventoryMoveService
    {
        private readonly IMapper _mapper;
        private readonly IInventoryMoveRepository _repository;

        public InventoryMoveService(IMapper mapper, IInventoryMoveRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }


        /// <summary>
        /// 查询库存称动列表
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> Query(InventoryMoveQueryModel model)
        {
            // Rows is awaited before Total is read, so TotalCount reflects whatever the repository
            // query left in the model.
            var result = new QueryResultModel<InventoryMoveEntity>()
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }


        /// <summary>
        /// 新增库存称动
        /// </summary>
        /// <param name="model">库存称动</param>
        /// <returns></returns>
        public async Task<IResultModel> Add(InventoryMoveAddModel model)
        {
            // The Add map in MapperConfig skips model members that are null or an empty string, so
            // the entity keeps its own values for those members. A location id of 0 still gets
            // copied, because its string form is "0".
            var entity = _mapper.Map<InventoryMoveEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 删除库存称动
        /// </summary>
        /// <param name="id">库存称动ID</param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            //删除如果要记录删除人和时间 =》用软删除
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }




        /// <summary>
        /// 修改库存称动
        /// </summary>
        /// <param name="id">库存称动ID</param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            InventoryMoveEntity entity = await _repository.GetAsync(id);
            // Edit only reads. It returns the stored record shaped as an update model and persists
            // nothing.
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<InventoryMoveUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 修改库存称动
        /// </summary>
        /// <param name="model">库存称动</param>
        /// <returns></returns>
        public async Task<IResultModel> Update(InventoryMoveUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // The Update map has no null or empty check, so a null or empty string in the request
            // overwrites the stored value.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
