/*
 * Extends the add model with the Id of the existing shipment detail to change, which validation
 * marks as required.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels
{
    public class ShipmentDetailUpdateModel : ShipmentDetailAddModel
    {
        /// <summary>
        /// ID
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的出库单明细")]
        public long Id { set; get; }
    }
}
