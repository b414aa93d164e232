using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.MessageLog.Models;

namespace SysaTro.Module.Wms.Domain.MessageLog
{
    /// <summary>
    /// 报文日志仓储
    /// </summary>
    public interface IMessageLogRepository : IRepository<MessageLogEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<MessageLogEntity>> Query(MessageLogQueryModel model);

        /// <summary>
        /// 报文号的日志轨迹（按时间先后）
        /// </summary>
        Task<IList<MessageLogEntity>> GetMessageLogInfo(MessageLogFormQueryModel model);
    }
}
