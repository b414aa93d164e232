using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels;

namespace SysaTro.Module.Wms.Application.InventoryService.ViewModels
{
    /// <summary>
    /// 库存结存明细创建模型
    /// </summary>
    public class InventoryCreateModel : InventoryBaseModel
    {
        /// <summary>
        /// 库存结存明细来源Entity名称
        /// </summary>
        [Required(ErrorMessage = "来源Entity必填")]
        public string SourceEntity { get; set; }
    }
}
