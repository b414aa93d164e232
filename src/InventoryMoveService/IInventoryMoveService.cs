using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryMove;
using SysaTro.Module.Wms.Domain.InventoryMove.Models;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.InventoryMoveService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;

namespace SysaTro.Module.Wms.Application.InventoryMoveService
{
    /// <summary>
    /// Contract for inventory move records. It has the same shape as the hold service: a paged
    /// Query, then Add, Update, and Delete and Edit keyed by a single long id.
    /// </summary>
    public interface IInventoryMoveService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(InventoryMoveQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(InventoryMoveAddModel model);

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
        Task<IResultModel> Update(InventoryMoveUpdateModel model);

    }
}
