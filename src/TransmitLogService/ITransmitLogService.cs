using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Application.TransmitLogService.ViewModels;
using SysaTro.Module.Wms.Domain.TransmitLog.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.TransmitLogService
{
    /// <summary>
    /// Wms交互日志 - 服务定义
    /// </summary>
    public interface ITransmitLogService
    {
        /// <summary>
        /// 查询Wms交互日志
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>Wms交互日志结果模型</returns>
        Task<IResultModel> Query(TransmitLogQueryModel model);

        /// <summary>
        /// 添加Wms交互日志
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>Wms交互日志结果模型</returns>
        Task<IResultModel> Add(TransmitLogAddModel model);

        /// <summary>
        /// 删除Wms交互日志
        /// </summary>
        /// <param name="id">Wms交互日志唯一标识</param>
        /// <returns>Wms交互日志结果模型</returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑Wms交互日志
        /// </summary>
        /// <param name="id">Wms交互日志唯一标识</param>
        /// <returns>Wms交互日志编辑模型</returns>
        Task<IResultModel> Edit(long id);

        /// <summary>
        /// 更新Wms交互日志
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>Wms交互日志结果模型</returns>
        Task<IResultModel> Update(TransmitLogUpdateModel model);

        /// <summary>
        /// 导出库存明细
        /// </summary>
        /// <param name="model">导出条件模型</param>
        /// <returns>Wms交互日志结果模型</returns>
        Task<IResultModel<ExcelExportResultModel>> ExportLocation(TransmitLogQueryModel model);
    }
}
