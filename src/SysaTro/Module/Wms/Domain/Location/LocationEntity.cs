using LinqToDB.Mapping;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Location
{
    /// <summary>
    /// 储位（含站台）
    /// </summary>
    public class LocationEntity : EntityBase<int>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 储区ID
        /// </summary>
        public int ZoneId { get; set; }

        /// <summary>
        /// 储位代码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 储位别名
        /// </summary>
        public string LocationAlias { get; set; }

        /// <summary>
        /// 站台号
        /// </summary>
        public string StationCode { get; set; }

        /// <summary>
        /// 库区类型
        /// </summary>
        public AreaType AreaType { get; set; }

        /// <summary>
        /// 扩展库区类型（即库区类型，不另存一列）
        /// </summary>
        [NotColumn]
        public AreaType ExAreaType { get => AreaType; set => AreaType = value; }

        /// <summary>
        /// 储区类型
        /// </summary>
        public ZoneType ZoneType { get; set; }

        /// <summary>
        /// 扩展储区类型（即储区类型，不另存一列）
        /// </summary>
        [NotColumn]
        public ZoneType ExZoneType { get => ZoneType; set => ZoneType = value; }

        /// <summary>
        /// 储位类型
        /// </summary>
        public LocationType LocationType { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string Sku { get; set; } = string.Empty;

        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; } = string.Empty;

        /// <summary>
        /// 是否空储位
        /// </summary>
        public YesOrNo IsEmpty { get; set; }

        /// <summary>
        /// 巷道
        /// </summary>
        public int Lane { get; set; }

        /// <summary>
        /// 排
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 列
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// 层
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// 格
        /// </summary>
        public string Grid { get; set; }

        /// <summary>
        /// 组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 储位分类
        /// </summary>
        public LocationCategory LocationCategory { get; set; }

        /// <summary>
        /// 储位大小
        /// </summary>
        public LocationSize LocationSize { get; set; }

        /// <summary>
        /// 限重
        /// </summary>
        public decimal LimitWeight { get; set; }

        /// <summary>
        /// 限高
        /// </summary>
        public decimal LimitHeight { get; set; }

        /// <summary>
        /// 内外侧
        /// </summary>
        public InsideOrOutside InsideOrOutside { get; set; }

        /// <summary>
        /// 占用类型
        /// </summary>
        public TakeUpType TakeUpType { get; set; } = TakeUpType.Normal;

        /// <summary>
        /// 占用类型描述
        /// </summary>
        public string TakeUpTypeDesc => TakeUpType.ToDescription();

        /// <summary>
        /// 取放类型
        /// </summary>
        public TakePutType TakePutType { get; set; }

        /// <summary>
        /// 拣货顺序
        /// </summary>
        public int PickOrder { get; set; }

        /// <summary>
        /// 存储标记
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;

        /// <summary>
        /// 混放物料
        /// </summary>
        public YesOrNo CommingleSku { get; set; }

        /// <summary>
        /// 混放批次
        /// </summary>
        public YesOrNo CommingleLot { get; set; }

        /// <summary>
        /// ABC分类
        /// </summary>
        public Abc Abc { get; set; } = Abc.B;

        /// <summary>
        /// 固定储位 1：是
        /// </summary>
        public int Fixed { get; set; }

        /// <summary>
        /// 储位编码（与库存的ExLocationCode同义）
        /// </summary>
        public string ExLocationCode => LocationCode;

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
