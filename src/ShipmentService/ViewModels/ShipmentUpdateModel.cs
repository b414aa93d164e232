/*
 * Update input for a shipment header: every ShipmentAddModel field plus the required Id of the
 * header to change.
 */
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Order;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.Sto;
using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentUpdateModel : ShipmentAddModel
    {
        [Required(ErrorMessage = "请选择要修改的出库单头")]
        public long Id { get; set; }
    }
}
