using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Picking.Models;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.PickingService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;

namespace SysaTro.Module.Wms.Application.PickingService
{
    /// <summary>
    /// Contract for picking orders. Create builds an order from its own create model.
    /// PickingTaskList reuses the paged query model, and PickingDetailList takes a submit model for
    /// the pick confirmation step.
    /// </summary>
    public interface IPickingService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(PickingQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(PickingAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Edit(long id);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Update(PickingUpdateModel model);

        /// <summary>
        /// 创建拣选单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Create(PickingCreateModel model);


        /// <summary>
        /// 取货任务列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> PickingTaskList(PickingQueryModel model);
        /// <summary>
        /// 取货确认
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> PickingDetailList(PickingSubmitModel model);

    }
}
