using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Palletize.Models;

namespace SysaTro.Module.Wms.Domain.Palletize
{
    /// <summary>
    /// 组盘仓储
    /// </summary>
    public interface IPalletizeRepository : IRepository<PalletizeEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<PalletizeEntity>> Query(PalletizeQueryModel model);

        /// <summary>
        /// 是否存在未结案的物流调度任务
        /// </summary>
        Task<bool> ExistsChild(long id);
    }
}
