/*
 * Input for editing a location: the shared base fields plus the Id of the record to change.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.LocationService.ViewModels
{
    public class LocationUpdateModel : LocationBaseModel
    {
        /// <summary>
        /// 自增id
        /// </summary>
        [Required(ErrorMessage ="请选择要修改的储位")]
        public int Id{ get; set; }
    }
}
