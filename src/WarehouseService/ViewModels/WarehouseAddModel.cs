using SysaTro.Module.Wms.Domain.EnumCommon;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.WarehouseService.ViewModels
{
    /// <summary>
    /// 仓库添加模型
    /// </summary>
    public class WarehouseAddModel
    {
        /// <summary>
        /// 仓库代码
        /// </summary>
        [Required(ErrorMessage = "请输入仓库代码")]
        public string WhsCode { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Required(ErrorMessage = "请输入仓库名称")]
        public string WhsName { get; set; }

        /// <summary>
        /// 所属公司
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.禁用;
    }
}
