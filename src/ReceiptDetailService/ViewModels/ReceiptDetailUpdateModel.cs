/*
 * Extends the add model with the Id that selects which receipt detail an update changes.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels
{
    public class ReceiptDetailUpdateModel : ReceiptDetailAddModel
    {
        [Required(ErrorMessage = "请选择要修改的入库单明细")]
        public long Id { get; set; }
    }
}
