using SysaTro.Module.Wms.Application.TransferDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.TransferDetail.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.TransferDetailService
{
    /// <summary>
    /// 出库移库作业明细 - 服务定义
    /// </summary>
    public interface ITransferDetailService
    {
        /// <summary>
        /// 查询出库移库作业明细
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>出库移库作业明细结果模型</returns>
        Task<IResultModel> Query(TransferDetailQueryModel model);

        /// <summary>
        /// 添加出库移库作业明细
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>出库移库作业明细结果模型</returns>
        Task<IResultModel> Add(TransferDetailAddModel model);

        /// <summary>
        /// 删除出库移库作业明细
        /// </summary>
        /// <param name="id">出库移库作业明细唯一标识</param>
        /// <returns>出库移库作业明细结果模型</returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑出库移库作业明细
        /// </summary>
        /// <param name="id">出库移库作业明细唯一标识</param>
        /// <returns>出库移库作业明细编辑模型</returns>
        Task<IResultModel> Edit(long id);

        /// <summary>
        /// 更新出库移库作业明细
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>出库移库作业明细结果模型</returns>
        Task<IResultModel> Update(TransferDetailUpdateModel model);

    }
}
