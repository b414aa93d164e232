using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.SkuMasterData.Models;

namespace SysaTro.Module.Wms.Domain.SkuMasterData
{
    /// <summary>
    /// 物料主档仓储
    /// </summary>
    public interface ISkuMasterDataRepository : IRepository<SkuMasterDataEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数；导出时设置导出数量）
        /// </summary>
        Task<IList<SkuMasterDataEntity>> Query(SkuMasterDataQueryModel model);

        /// <summary>
        /// 特殊物料列表（Special=是）
        /// </summary>
        Task<IList<SkuMasterDataEntity>> QuerySpecial();

        /// <summary>
        /// 物料的产品组、物料组或物料编码是否被特殊存储使用
        /// </summary>
        Task<bool> ExistsChild(long id);
    }
}
