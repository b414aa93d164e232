/*
 * Hold add fields plus the required Id that identifies the hold to change.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.InventoryHoldService.ViewModels
{
    public class InventoryHoldUpdateModel : InventoryHoldAddModel
    {
        [Required(ErrorMessage = "请选择要修改的库存冻结")]
        public long Id { get; set; }
    }
}
