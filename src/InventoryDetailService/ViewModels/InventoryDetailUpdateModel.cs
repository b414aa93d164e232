/*
 * Inventory detail add fields plus the required Id that Update loads by.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels
{
    public class InventoryDetailUpdateModel : InventoryDetailAddModel
    {
        [Required(ErrorMessage = "请选择要修改的库存明细")]
        public long Id { get; set; }
    }
}
