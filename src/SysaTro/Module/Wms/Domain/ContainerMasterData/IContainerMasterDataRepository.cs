using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.ContainerMasterData.Models;

namespace SysaTro.Module.Wms.Domain.ContainerMasterData
{
    /// <summary>
    /// 容器主档仓储
    /// </summary>
    public interface IContainerMasterDataRepository : IRepository<ContainerMasterDataEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<ContainerMasterDataEntity>> Query(ContainerMasterDataQueryModel model);
    }
}
