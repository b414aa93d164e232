/*
 * Add-model fields plus the required Id of the pick order being updated.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.PickingService.ViewModels
{
    public class PickingUpdateModel:PickingAddModel
    {
        [Required(ErrorMessage = "请选择要修改的拣货")]
        public long Id { get; set; }

    }
}
