/*
 * Request models for adding, initializing and updating a storage zone, checked by DataAnnotations
 * Required attributes whose messages are shown to the user. The init and update models extend the
 * add model with the zone Id. The init model also carries location settings and a per-row ordering
 * list.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.ZoneService.ViewModels
{
    public class ZoneAddModel
    {
        public int? WhseId { get; set; }
        [Required(ErrorMessage = "请选择库区")]
        public int? AreaId { get; set; }
        [Required(ErrorMessage = "请输入储区代码")]
        public string ZoneCode { get; set; } = null!;
        public string? ZoneAlias { get; set; }
        public string? ZoneAliasName { get; set; }
        /// <summary>
        /// Nullable so that an omitted value stays null and fails Required, instead of silently
        /// becoming the first enum member.
        /// </summary>
        [Required(ErrorMessage = "请选择储区类型")]
        public ZoneType? ZoneType { get; set; }
        [Required(ErrorMessage = "请输入储区名称")]
        public string ZoneName { get; set; } = null!;
        public string? SpecialFlag { get; set; }
        [Required(ErrorMessage = "请输入巷道")]
        public int Lane { get; set; }
        [Required(ErrorMessage = "请输入排数")]
        public string Rows { get; set; } = null!;
        [Required(ErrorMessage = "请输入列数")]
        public string Columns { get; set; } = null!;
        [Required(ErrorMessage = "请输入层数")]
        public string Layers { get; set; } = null!;
        [Required(ErrorMessage = "请选择有效标识")]
        public Enabled? Enabled { get; set; }
        /// <summary>
        /// Category and size have defaults (Storage, Small), so a new model passes Required for
        /// them even if the client omits them.
        /// </summary>
        [Required(ErrorMessage = "请输入储位分类")]
        public LocationCategory LocationCategory { get; set; } = LocationCategory.Storage;
        [Required(ErrorMessage = "请输入储位大小")]
        public LocationSize LocationSize { get; set; } = LocationSize.Small;
        /// <summary>
        /// Counts start at zero rather than null.
        /// </summary>
        public int? LocationQty { get; set; } = 0;
        public int? AvailableLocQty { get; set; } = 0;
        public int? ReservedQty { get; set; } = 0;
    }

    public class ZoneInitModel : ZoneAddModel
    {
        [Required(ErrorMessage = "请选择要初始化的储区")]
        public int Id { get; set; }
        public LocationType LocationType { get; set; } = LocationType.Bin;
        public TakePutType TakePutType { get; set; } = TakePutType.ForkLift;
        public int LocInGrid { get; set; }
        public int InOutPortQty { get; set; }
        public YesOrNo CommingleSku { get; set; } = YesOrNo.No;
        public YesOrNo CommingleLot { get; set; } = YesOrNo.No;
        public decimal LimitWeight { get; set; }
        public decimal LimitHeight { get; set; }
        /// <summary>
        /// Starts as an empty list, so code can iterate it when no rows are set.
        /// </summary>
        public List<RowSort> RowSorts { get; set; } = new List<RowSort>();

    }

    public class RowSort
    {
        public int Id { get; set; }
        public string Label { get; set; } = null!;
        /// <summary>
        /// Group defaults to an empty string rather than null, and position defaults to Middle.
        /// </summary>
        public string Group { get; set; } = string.Empty;
        public int Sort { get; set; }
        public InsideOrOutside InsideOrOutside { get; set; } = InsideOrOutside.Middle;
    }

    public class ZoneUpdateModel : ZoneAddModel
    {
        [Required(ErrorMessage = "请选择要修改的储区")]
        public int Id { get; set; }
    }
}
