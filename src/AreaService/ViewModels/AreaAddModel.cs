/*
 * Request models for creating and updating an area; the defaults of not outsourced, location-type
 * area and enabled apply whenever the client leaves those fields out.
 */
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.AreaService.ViewModels
{
    public class AreaAddModel
    {
        [Required(ErrorMessage = "请选择仓库")]
        public int WhseId {get; set;}

        [Required(ErrorMessage = "请输入库区代码")]
        public string AreaCode {get; set;}

        [Required(ErrorMessage = "请输入库区名称")]
        public string AreaName {get; set;}

        public string AreaAlias {get; set;}

        public YesOrNo IsOutSource { get; set; } = YesOrNo.N;

        public AreaType AreaType {get; set;} = AreaType.Location;

        public Enabled Enabled { get; set; } = Enabled.Y;
    }

    /// <summary>
    /// Adds the required Id of the area to change; AreaService.Update compares this model's
    /// AreaType with the stored one.
    /// </summary>
    public class AreaUpdateModel: AreaAddModel
    {
        [Required(ErrorMessage = "请选择要修改的库区")]
        public int Id {get; set;}
    }
}
