using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.StorerMasterData.Models;

namespace SysaTro.Module.Wms.Domain.StorerMasterData
{
    /// <summary>
    /// 贸易伙伴仓储
    /// </summary>
    public interface IStorerMasterDataRepository : IRepository<StorerMasterDataEntity>
    {
        /// <summary>
        /// 查询（IsPaging为false时不分页，设置总数）
        /// </summary>
        Task<IList<StorerMasterDataEntity>> Query(StorerMasterDataQueryModel model);
    }
}
