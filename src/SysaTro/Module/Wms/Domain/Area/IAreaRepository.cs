using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Area.Models;

namespace SysaTro.Module.Wms.Domain.Area
{
    /// <summary>
    /// 库区仓储
    /// </summary>
    public interface IAreaRepository : IRepository<AreaEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<AreaEntity>> Query(AreaQueryModel model);

        /// <summary>
        /// 查询全部（不分页）
        /// </summary>
        Task<IList<AreaEntity>> QueryAll(AreaQueryModel model);

        /// <summary>
        /// 是否存在储区
        /// </summary>
        Task<bool> ExistsChild(int id);
    }
}
