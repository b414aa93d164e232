/*
 * Extends the add model with the Id of the stocktake difference record being edited.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.StocktakeDifferenceService.ViewModels
{
    /// <summary>
    /// 盘点差异编辑模型
    /// </summary>
    public class StocktakeDifferenceUpdateModel : StocktakeDifferenceAddModel
    {
        [Required(ErrorMessage = "请选择要修改的盘点差异")]
        public long Id { get; set; }
    }
}
