using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Picking.Models;

namespace SysaTro.Module.Wms.Domain.Picking
{
    /// <summary>
    /// 拣货单仓储
    /// </summary>
    public interface IPickingRepository : IRepository<PickingEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<PickingEntity>> Query(PickingQueryModel model);

        /// <summary>
        /// 是否存在未结案的物流调度任务
        /// </summary>
        Task<bool> ExistsChild(long id);

        /// <summary>
        /// 拣货任务：未拣完的拣货单，每个可用库存条码一行（Id 为条码ID，PickingId 为拣货单ID）
        /// </summary>
        Task<IList<PickingEntity>> PickingTaskList(PickingQueryModel model);
    }
}
