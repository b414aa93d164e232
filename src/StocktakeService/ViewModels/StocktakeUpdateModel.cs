/*
 * Adds the required Id of the stocktake being edited to every add-model field.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.StocktakeService.ViewModels
{
    public class StocktakeUpdateModel: StocktakeAddModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的盘点")]
        public long Id { get; set; }
    }
}
