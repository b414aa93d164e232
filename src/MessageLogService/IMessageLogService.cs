using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.MessageLog;
using SysaTro.Module.Wms.Domain.MessageLog.Models;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.MessageLogService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;
using SysaTro.Lib.Utils.Core.Result;

namespace SysaTro.Module.Wms.Application.MessageLogService
{
    /// <summary>
    /// Contract for message log records. Besides the basic members, it offers a detail lookup, an
    /// Excel export, and ErrorTaskRetry, which takes an update model for a logged task that failed.
    /// </summary>
    public interface IMessageLogService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(MessageLogQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(MessageLogAddModel model);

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
        Task<IResultModel> Update(MessageLogUpdateModel model);

        /// <summary>
        /// 事物日志详情
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> GetMessageLogInfo(MessageLogFormQueryModel model);

        /// <summary>
        /// 导出事务日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> ExportLocation(MessageLogQueryModel model);

        /// <summary>
        /// 任务异常重下发
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> ErrorTaskRetry(MessageLogUpdateModel model);
    }
}
