using SysaTro.Module.Wms.Application.StocktakeService.ViewModels;
using SysaTro.Module.Wms.Domain.Stocktake.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.StocktakeService
{
    /// <summary>
    /// 盘点任务 - 服务定义
    /// </summary>
    public interface IStocktakeService
    {
        /// <summary>
        /// 查询盘点任务
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>盘点任务结果模型</returns>
        Task<IResultModel> Query(StocktakeQueryModel model);

        /// <summary>
        /// 添加盘点任务
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>盘点任务结果模型</returns>
        Task<IResultModel> Add(StocktakeAddModel model);

        /// <summary>
        /// 删除盘点任务
        /// </summary>
        /// <param name="id">盘点任务唯一标识</param>
        /// <returns>盘点任务结果模型</returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑盘点任务
        /// </summary>
        /// <param name="id">盘点任务唯一标识</param>
        /// <returns>盘点任务编辑模型</returns>
        Task<IResultModel> Edit(long id);

        /// <summary>
        /// 更新盘点任务
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>盘点任务结果模型</returns>
        Task<IResultModel> Update(StocktakeUpdateModel model);

        /// <summary>
        /// 执行发送
        /// </summary>
        /// <param name="models">模型列表</param>
        /// <returns>退出结果界面</returns>
        Task<IResultModel> Send(List<StocktakeUpdateModel> models);

        /// <summary>
        /// 撤销执行
        /// </summary>
        /// <param name="models">模型列表</param>
        /// <returns>退出结果界面</returns>
        Task<IResultModel> RevokeSend(List<StocktakeUpdateModel> models);

        /// <summary>
        /// 查询数据库库存任务（盘点）
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>任务结果</returns>
        Task<IResultModel> StockTakeTaskData(StocktakeQueryModel model);

        /// <summary>
        /// 查询数据库库存SKU（盘点）
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>SKU结果</returns>
        Task<IResultModel> StockTakeSkuData(StocktakeQueryModel model);

        /// <summary>
        /// 查询数据库库存出库作业（盘点）
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>出库作业结果</returns>
        Task<IResultModel> StockTakeOutBound(StocktakeQueryModel model);
    }
}
