using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Shipment.Models;

namespace SysaTro.Module.Wms.Domain.Shipment
{
    /// <summary>
    /// 出库单仓储
    /// </summary>
    public interface IShipmentRepository : IRepository<ShipmentEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<ShipmentEntity>> Query(ShipmentQueryModel model);

        /// <summary>
        /// 是否存在未结案的物流调度任务
        /// </summary>
        Task<bool> ExistsChild(long id);

        /// <summary>
        /// 可自动分配的明细行（表头未在执行且明细有待分配数量；Id 为明细ID，HeaderId 为单头ID）
        /// </summary>
        List<ShipmentEntity> QueryAutoAllocate(ShipmentQueryModel model);

        /// <summary>
        /// 可预分配的明细行（条件与 QueryAutoAllocate 相同）
        /// </summary>
        List<ShipmentEntity> QueryPreAllocate(ShipmentQueryModel model);

        /// <summary>
        /// 按ID列表查询出库单
        /// </summary>
        List<ShipmentEntity> QueryIdsByShipmentQueryModel(ShipmentNosQueryModel model);
    }
}
