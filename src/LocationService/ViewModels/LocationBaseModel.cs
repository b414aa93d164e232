using SysaTro.Module.Wms.Domain.EnumCommon;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.LocationService.ViewModels
{
    /// <summary>
    /// Shared fields of the add and edit forms, with their defaults. Sku, Lpn, Grid, Group and
    /// SpecialFlag start as empty strings, so a new location leaves them to the entity's own
    /// values. They are still written on edit. LocationAlias and StationCode start as null and are
    /// skipped on add in the same way. Every enum default and the numeric defaults (Row, Column and
    /// Layer at 0, PickOrder at 10) always reach the entity on add. This is because their text form
    /// is never empty. Lane is text here and defaults to "0", which is non-empty and therefore
    /// always mapped. The visual summary, by contrast, holds lanes as integers. The limits for
    /// LimitWeight and LimitHeight default to 0, and 0 is copied like any other number.
    /// </summary>
    public class LocationBaseModel
    {
        /// <summary>
        /// 储区
        /// </summary>
        [Required(ErrorMessage ="请选择储区")]
        public long ZoneId { get; set; }
        /// <summary>
        /// 储位码
        /// </summary>
        [Required(ErrorMessage ="请输入储位代码")]
        public string LocationCode { get; set; }
        /// <summary>
        /// 储位别名
        /// </summary>
        public string LocationAlias { get; set; }
        /// <summary>
        /// 区域类型
        /// </summary>
        public AreaType AreaType { get; set; } = AreaType.Normal;
        /// <summary>
        /// 储区类型
        /// </summary>
        public ZoneType ZoneType { get; set; } = ZoneType.Normal;
        /// <summary>
        /// 储位类型
        /// </summary>
        public LocationType LocationType { get; set; } = LocationType.Pallet;
        /// <summary>
        /// 商品编码
        /// </summary>
        public string Sku { get; set; } = string.Empty;
        /// <summary>
        /// 托盘条码
        /// </summary>
        public string Lpn { get; set; } = string.Empty;
        /// <summary>
        /// 是否空盘
        /// </summary>
        public YesOrNo IsEmpty { get; set; } = YesOrNo.Yes;
        /// <summary>
        /// 排号
        /// </summary>
        public int Row { get; set; } = 0;
        /// <summary>
        /// 列号
        /// </summary>
        public int Column { get; set; } = 0;
        /// <summary>
        /// 层号
        /// </summary>
        public int Layer { get; set; } = 0;
        /// <summary>
        /// 巷道
        /// </summary>
        public string Lane { get; set; } = "0";
        /// <summary>
        /// 储位分类
        /// </summary>
        public LocationCategory LocationCategory { get; set; } = LocationCategory.Static;
        /// <summary>
        /// 储位大小
        /// </summary>
        public LocationSize LocationSize { get; set; } = LocationSize.Big;
        /// <summary>
        /// 储位网格
        /// </summary>
        public string Grid { get; set; } = string.Empty;
        /// <summary>
        /// 储位归类
        /// </summary>
        public string Group { get; set; } = string.Empty;
        /// <summary>
        /// 载重
        /// </summary>
        public decimal LimitWeight { get; set; }
        /// <summary>
        /// 限高
        /// </summary>
        public decimal LimitHeight { get; set; }
        /// <summary>
        /// 储位内外
        /// </summary>
        public InsideOrOutside InsideOrOutside { get; set; } = InsideOrOutside.Outside;
        /// <summary>
        /// 上架方式
        /// </summary>
        public TakeUpType TakeUpType { get; set; } = TakeUpType.Normal;
        /// <summary>
        /// 取放规则
        /// </summary>
        public TakePutType TakePutType { get; set; } = TakePutType.First;
        /// <summary>
        /// 拣货顺序
        /// </summary>
        public short PickOrder { get; set; } = 10;
        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;
        /// <summary>
        /// 混放
        /// </summary>
        public YesOrNo CommingleSku { get; set; } = YesOrNo.No;
        /// <summary>
        /// 批次混放
        /// </summary>
        public YesOrNo CommingleLot { get; set; } = YesOrNo.No;
        /// <summary>
        /// ABC
        /// </summary>
        public Abc Abc { get; set; } = Abc.B;
        /// <summary>
        /// 固定储位 1：是
        /// </summary>
        public int Fixed { get; set; }
        /// <summary>
        /// 拣货站
        /// </summary>
        public string StationCode { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.Valid;
    }
}
