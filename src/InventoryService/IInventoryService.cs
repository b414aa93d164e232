using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.InventoryService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;
using SysaTro.Lib.Utils.Core.Result;

namespace SysaTro.Module.Wms.Application.InventoryService
{
    /// <summary>
    /// Contract for stock records. Besides the basic create, read, update and delete members, it
    /// handles outbound work. StdInventoryOut and QueryInventoryOut take the same
    /// StdInventoryOutDto, so a query can be run with the model that will later start the move. The
    /// hold and QC flag members take a query model, so they act on whatever that model selects, not
    /// on a single id.
    /// </summary>
    public interface IInventoryService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(InventoryQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(InventoryAddModel model);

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
        Task<IResultModel> Update(InventoryUpdateModel model);

        /// <summary>
        /// 库存导出
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> ExportLocation(InventoryQueryModel model);


        /// <summary>
        /// 创建库存
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Create(InventoryCreateModel model);

        /// <summary>
        /// 出库创建移动任务
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> StdInventoryOut(StdInventoryOutDto model);

        /// <summary>
        /// 获取存储站点
        /// </summary>
        /// <param name="inventoryId"></param>
        /// <returns></returns>
        Task<IResultModel> GetOutStation(long inventoryId);

        /// <summary>
        /// K3出库查询库存
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> QueryInventoryOut(StdInventoryOutDto model);

        /// <summary>
        /// K3出库查询库存批量14
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> QueryInventoryBatchOut(InventoryListSubmitModel model);

        /// <summary>
        /// 库存—禁用
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> InventoryHoldFlag(InventoryQueryModel model);
        /// <summary>
        /// 库存—质检
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> InventoryQcFlag(InventoryQueryModel model);
    }
}
