using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.InventoryHold;
using SysaTro.Module.Wms.Domain.InventoryHold.Models;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.InventoryHoldService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;

namespace SysaTro.Module.Wms.Application.InventoryHoldService
{
    /// <summary>
    /// Contract for inventory hold records. Delete and Edit take one long id each, and every member
    /// returns its outcome wrapped in IResultModel.
    /// </summary>
    public interface IInventoryHoldService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(InventoryHoldQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(InventoryHoldAddModel model);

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
        Task<IResultModel> Update(InventoryHoldUpdateModel model);

    }
}
