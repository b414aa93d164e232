/*
 * Adds the int Id of the special storage record being edited to the add model's fields.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels
{
    public class SpecialStorageUpdateModel : SpecialStorageAddModel
    {
        [Required(ErrorMessage = "请选择要修改的特殊存储")]
        public int Id { get; set; }
    }
}
