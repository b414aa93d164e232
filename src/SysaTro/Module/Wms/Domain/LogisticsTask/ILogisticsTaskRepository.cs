using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;

namespace SysaTro.Module.Wms.Domain.LogisticsTask
{
    /// <summary>
    /// 物流调度任务仓储
    /// </summary>
    public interface ILogisticsTaskRepository : IRepository<LogisticsTaskEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<LogisticsTaskEntity>> Query(LogisticsTaskQueryModel model);

        /// <summary>
        /// 按条件查询全部（不分页）
        /// </summary>
        Task<IList<LogisticsTaskEntity>> QueryAll(LogisticsTaskQueryModel model);

        /// <summary>
        /// 起始库位上未完成的任务
        /// </summary>
        Task<IList<LogisticsTaskEntity>> QueryByLocId(int locId);
    }
}
