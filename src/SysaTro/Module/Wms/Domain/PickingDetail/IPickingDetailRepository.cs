using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.PickingDetail.Models;

namespace SysaTro.Module.Wms.Domain.PickingDetail
{
    /// <summary>
    /// 拣货明细仓储
    /// </summary>
    public interface IPickingDetailRepository : IRepository<PickingDetailEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<PickingDetailEntity>> Query(PickingDetailQueryModel model);
    }
}
