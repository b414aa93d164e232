/*
 * Request for Create: a header plus its detail lines; both start non-null, so only an explicit
 * null is refused.
 */
using SysaTro.Module.Wms.Application.PickingDetailService.ViewModels;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.PickingService.ViewModels
{
    public class PickingCreateModel
    {
        public PickingAddModel PickingHeader { get; set; } = new PickingAddModel();
        public List<PickingDetailAddModel> Details { get; set; } = new List<PickingDetailAddModel>();

    }
}
