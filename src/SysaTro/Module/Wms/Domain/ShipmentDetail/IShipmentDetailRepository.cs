using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Wms.Domain.ShipmentDetail
{
    /// <summary>
    /// 出库单明细仓储
    /// </summary>
    public interface IShipmentDetailRepository : IRepository<ShipmentDetailEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<ShipmentDetailEntity>> Query(ShipmentDetailQueryModel model);
    }
}
