using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Facility.Models;

namespace SysaTro.Module.Wms.Domain.Facility
{
    /// <summary>
    /// 设备仓储
    /// </summary>
    public interface IFacilityRepository : IRepository<FacilityEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<FacilityEntity>> Query(FacilityQueryModel model);
    }
}
