using SysaTro.Module.Wms.Application.WarehouseService.ViewModels;
using SysaTro.Module.Wms.Domain.Warehouse.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.WarehouseService
{
    /// <summary>
    /// 仓库主数据 - 服务定义
    /// </summary>
    public interface IWarehouseService
    {
        /// <summary>
        /// 查询仓库主数据
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>仓库主数据结果模型</returns>
        Task<IResultModel> Query(WarehouseQueryModel model);

        /// <summary>
        /// 添加仓库主数据
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>仓库主数据结果模型</returns>
        Task<IResultModel> Add(WarehouseAddModel model);

        /// <summary>
        /// 删除仓库主数据
        /// </summary>
        /// <param name="id">仓库主数据唯一标识</param>
        /// <returns>仓库主数据结果模型</returns>
        Task<IResultModel> Delete(int id);

        /// <summary>
        /// 编辑仓库主数据
        /// </summary>
        /// <param name="id">仓库主数据唯一标识</param>
        /// <returns>仓库主数据编辑模型</returns>
        Task<IResultModel> Edit(int id);

        /// <summary>
        /// 更新仓库主数据
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>仓库主数据结果模型</returns>
        Task<IResultModel> Update(WarehouseUpdateModel model);

        /// <summary>
        /// 获取仓库主数据
        /// </summary>
        /// <param name="id">仓库ID</param>
        /// <returns>仓库主数据结果模型</returns>
        Task<IResultModel> Get(int id);
    }
}
