using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.TransmitLog.Models;

namespace SysaTro.Module.Wms.Domain.TransmitLog
{
    /// <summary>
    /// 事务日志仓储
    /// </summary>
    public interface ITransmitLogRepository : IRepository<TransmitLogEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<TransmitLogEntity>> Query(TransmitLogQueryModel model);
    }
}
