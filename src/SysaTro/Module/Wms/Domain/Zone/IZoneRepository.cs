using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Zone.Models;

namespace SysaTro.Module.Wms.Domain.Zone
{
    /// <summary>
    /// 储区仓储
    /// </summary>
    public interface IZoneRepository : IRepository<ZoneEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<ZoneEntity>> Query(ZoneQueryModel model);

        /// <summary>
        /// 查询全部（不分页）
        /// </summary>
        Task<IList<ZoneEntity>> QueryAll(ZoneQueryModel model);

        /// <summary>
        /// 是否存在储位
        /// </summary>
        Task<bool> ExistsChild(int id);
    }
}
