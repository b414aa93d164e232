using System.Collections.Generic;
using SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels;

namespace SysaTro.Module.Wms.Application.InventoryService.ViewModels
{
    /// <summary>
    /// 库存结存基础模型
    /// </summary>
    public class InventoryBaseModel
    {
        /// <summary>
        /// 库存结存表头
        /// </summary>
        public InventoryAddModel InventoryHeader { get; set; } = new InventoryAddModel();

        /// <summary>
        /// 库存结存明细集合
        /// </summary>
        public List<InventoryDetailAddModel> Details { get; set; } = new List<InventoryDetailAddModel>();
    }
}
