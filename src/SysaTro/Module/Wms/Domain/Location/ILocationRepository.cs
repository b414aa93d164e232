using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Module.Wms.Domain.Location.Models;

namespace SysaTro.Module.Wms.Domain.Location
{
    /// <summary>
    /// 储位仓储
    /// </summary>
    public interface ILocationRepository : IRepository<LocationEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<LocationEntity>> Query(LocationQueryModel model);

        /// <summary>
        /// 按条件查询全部（不分页）
        /// </summary>
        Task<IList<LocationEntity>> QueryAll(LocationQueryModel model);

        /// <summary>
        /// 查询站台（有站台号的储位，分页）
        /// </summary>
        Task<IList<LocationEntity>> QueryStation(LocationQueryModel model);

        /// <summary>
        /// 查询一个可用的空储位，没有时返回null
        /// </summary>
        LocationEntity QueryEmptyLocation(LocationQueryModel model);

        /// <summary>
        /// 按ID查询储位，没有时返回null
        /// </summary>
        Task<LocationEntity> QueryById(int id);

        /// <summary>
        /// 清除仓库、库区内储位的存储标记
        /// </summary>
        Task<bool> ClearSpecialFlag(int whseId, int areaId, string specialFlag, IUnitOfWork uow = null);
    }
}
