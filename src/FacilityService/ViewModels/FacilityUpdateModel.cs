/*
 * Facility add fields plus the required Id that Update loads the entity by.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.FacilityService.ViewModels
{
    public class FacilityUpdateModel : FacilityAddModel
    {
        [Required(ErrorMessage = "请选择要修改的设备")]
        public long Id { get; set; }
    }

}
