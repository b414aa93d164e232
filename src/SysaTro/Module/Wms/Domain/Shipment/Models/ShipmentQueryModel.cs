using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Shipment.Models
{
    /// <summary>
    /// 出库单查询模型
    /// </summary>
    public class ShipmentQueryModel : QueryModel
    {
        /// <summary>
        /// 出库单ID（0 表示不限）
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 出库单号（空表示不限）
        /// </summary>
        public string ShipmentKey { get; set; }
    }
}
