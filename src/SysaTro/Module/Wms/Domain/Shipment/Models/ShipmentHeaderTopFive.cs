/*
 * Holds a batch of shipment entities fetched together for automatic allocation; nothing here
 * limits how many the list holds.
 */
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Domain.Shipment.Models
{
    /// <summary>
    /// 自动分配一次取出的出库单（最多五张）
    /// </summary>
    public class ShipmentHeaderTopFive
    {
        /// <summary>
        /// Stays null until a caller assigns a list.
        /// </summary>
        public List<ShipmentEntity> topFiveHeader { get; set; }
    }
}
