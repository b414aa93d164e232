/*
 * Extends the add model with the Id that Edit returns and Update uses to load the existing record.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.StorerMasterDataService.ViewModels
{
    /// <summary>
    ///  贸易伙伴修改Model
    /// </summary>
    public class StorerMasterDataUpdateModel : StorerMasterDataAddModel
    {
        [Required(ErrorMessage = "请选择要修改的贸易伙伴")]
        public long Id { get; set; }
    }
}
