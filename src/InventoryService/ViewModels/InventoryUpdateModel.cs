/*
 * Extends the inventory add model with the Id that identifies which stored record is changed.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.InventoryService.ViewModels
{
    public class InventoryUpdateModel: InventoryAddModel
    {
        /// <summary>
        /// 库存结存ID
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的库存结存明细")]
        public long Id { get; set; }
    }
}
