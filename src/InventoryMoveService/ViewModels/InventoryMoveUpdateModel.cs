/*
 * Adds the record Id to every add-model field, and Update uses that Id to find the stored move.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.InventoryMoveService.ViewModels
{
    public class InventoryMoveUpdateModel: InventoryMoveAddModel
    {
        /// <summary>
        /// 库存称动ID
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的库存称动")]
        public long Id { get; set; }
    }
}
