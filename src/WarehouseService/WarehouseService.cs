/*
 * Application service for warehouses, mapping view models to entities with AutoMapper and wrapping
 * repository outcomes in result models. Delete refuses while the warehouse still has child
 * storage-area records. Edit, Update and Get all look the entity up by id, but they signal a
 * missing record in different ways.
 */
using AutoMapper;
using SysaTro.Module.Wms.Domain.Warehouse;
using SysaTro.Module.Wms.Domain.Warehouse.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.WarehouseService
{
    public class WarehouseService : IWarehouseService
    {
        private readonly IMapper _mapper = null;
        private readonly IWarehouseRepository _repository = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="repository"></param>
        public WarehouseService(IMapper mapper, IWarehouseRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }

        public async Task<IResultModel> Query(WarehouseQueryModel model)
        {
            // Rows is evaluated before Total in the initializer, so TotalCount is read after the
            // query has run with this model.
            QueryResultModel<WarehouseEntity> queryResult = new QueryResultModel<WarehouseEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(queryResult);
        }

        public async Task<IResultModel> Add(ViewModels.WarehouseAddModel model)
        {
            var entity = _mapper.Map<WarehouseEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(int id)
        {
            // The child check must come first; the soft delete only runs when no storage-area
            // details remain under this warehouse.
            var existsChild = await _repository.ExistsChild(id);
            if (existsChild)
            {
                return ResultModel.Failed("该仓库存在库区明细，请先删除库区明细！");
            }

            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(int id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<ViewModels.WarehouseUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(ViewModels.WarehouseUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // Mapping onto the loaded entity keeps it as the instance passed to UpdateAsync. Empty
            // fields in the form overwrite stored values, since the update map has no condition.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Get(int id)
        {
            // Id 0 returns an empty success without calling the repository.
            if (id == 0)
            {
                return ResultModel.Success();
            }

            var entity = await _repository.GetAsync(id);
            // A missing warehouse gives Failed with a null message, not the NotExists that Edit
            // and Update return.
            return entity != null
                ? ResultModel.Success(entity)
                : ResultModel.Failed(null);
        }
    }
}
