using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.SpecialStorage.Models;

namespace SysaTro.Module.Wms.Domain.SpecialStorage
{
    /// <summary>
    /// 特殊存储仓储
    /// </summary>
    public interface ISpecialStorageRepository : IRepository<SpecialStorageEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<SpecialStorageEntity>> Query(SpecialStorageQueryModel model);

        /// <summary>
        /// 启用的存储标记列表
        /// </summary>
        Task<IList<SpecialStorageEntity>> QuerySpecial();

        /// <summary>
        /// 存储标记是否绑定了储位
        /// </summary>
        Task<bool> ExistsChild(int id);
    }
}
