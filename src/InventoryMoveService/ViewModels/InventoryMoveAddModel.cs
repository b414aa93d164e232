using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.InventoryMoveService.ViewModels
{
    /// <summary>
    /// Input for a new stock move. The move type and status are kept as reference code strings, not
    /// enums.
    /// </summary>
    public class InventoryMoveAddModel
    {
        /// <summary>
        /// 转移类型参考码值
        /// </summary>
        public string InventoryMoveType { get; set; }
        /// <summary>
        /// 库存结存ID
        /// </summary>
        public long InventoryId { get; set; }
        /// <summary>
        /// 来源货位
        /// </summary>
        public long FormLocId { get; set; }
        /// <summary>
        /// 目标货位
        /// </summary>
        public long ToLocId { get; set; }
        /// <summary>
        /// 转移状态参考码值
        /// </summary>
        public string InventoryMoveStatus { get; set; }

    }
}
