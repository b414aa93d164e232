using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.TransferService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Transfer.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.TransferService
{
    /// <summary>
    /// 出库移库作业 - 服务定义
    /// </summary>
    public interface ITransferService
    {
        /// <summary>
        /// 查询出库移库作业
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> Query(TransferQueryModel model);

        /// <summary>
        /// 添加出库移库作业
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> Add(TransferAddModel model);

        /// <summary>
        /// 删除出库移库作业
        /// </summary>
        /// <param name="id">出库移库作业唯一标识</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑出库移库作业
        /// </summary>
        /// <param name="id">出库移库作业唯一标识</param>
        /// <returns>出库移库作业编辑模型</returns>
        Task<IResultModel> Edit(long id);

        /// <summary>
        /// 更新出库移库作业
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> Update(TransferUpdateModel model);

        /// <summary>
        /// 交接下架
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> UpdatePlaceOfDischarge(TransferUpdatePlaceOfDischargeModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 创建移库任务
        /// </summary>
        /// <param name="model">创建模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> Create(TransferCreateModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 执行出库
        /// </summary>
        /// <param name="model">创建模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> TransferOutLogisticsTask(TransferOutLogisticsTaskModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 移入托盘
        /// </summary>
        /// <param name="model">创建模型</param>
        /// <returns>出库移库作业结果模型</returns>
        Task<IResultModel> TransferInPalletize(TransferInPalletizeModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 查询库存作业
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>查询结果</returns>
        Task<IResultModel<BusCheckResultModel>> GetModelBusConfig(BusCheckRequestModel model);

        /// <summary>
        /// 移库批量 --- 添加任务（STD）
        /// </summary>
        /// <param name="model">更新模型</param>
        Task<IResultModel> STDBatchAddDetail(BatchAddTransferDetailModel model);

        /// <summary>
        /// 执行 --- 确认执行移库 或者 撤销
        /// </summary>
        /// <param name="model">执行模型</param>
        Task<IResultModel> TransferExecute(TransferUpdateModel model, IUnitOfWork uow = null);
   }
}
