using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.PalletizeDetail.Models;

namespace SysaTro.Module.Wms.Domain.PalletizeDetail
{
    /// <summary>
    /// 组盘明细仓储
    /// </summary>
    public interface IPalletizeDetailRepository : IRepository<PalletizeDetailEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数；按组盘单号查询时返回该组盘的全部明细）
        /// </summary>
        Task<IList<PalletizeDetailEntity>> Query(PalletizeDetailQueryModel model);
    }
}
