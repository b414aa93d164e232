/*
 * Warehouse edit model: the add model's fields plus the integer Id of the warehouse to change.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.WarehouseService.ViewModels
{
    /// <summary>
    /// 仓库编辑模型
    /// </summary>
    public class WarehouseUpdateModel: WarehouseAddModel
    {
            [Required(ErrorMessage = "请选择要修改的仓库")]
            public int Id { get; set; }

    }
}
