using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels
{
    /// <summary>
    /// 物料模型
    /// </summary>
    public class SkuMasterDataImportDto
    {
        /// <summary>
        /// Warehouse, area and zone are nullable, so an import row can leave any of them out and
        /// they stay null rather than becoming 0. Only Sku, SkuName, Uom and PackKey carry
        /// Required, so validation rejects a row only when one of those four is null. The enum
        /// fields here are not nullable, so a value left out of a row arrives as the enum's zero
        /// value. The weights and stock limits, by contrast, stay null.
        /// </summary>
        public int? WhseId { get; set; }

        /// <summary>
        /// Area is independent of WhseId at this level. Nothing in the model requires an area to be
        /// given only when a warehouse is given.
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// Zone is likewise optional and unchecked against AreaId. The ParentKey and Level fields
        /// that follow are also not required, so a row may omit its parent.
        /// </summary>
        public int? ZoneId { get; set; }
        /// <summary>
        /// 父级编码ExternKey
        /// </summary>
        public string ParentKey { get; set; }
        /// <summary>
        /// 级别
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string StorerKey { get; set; }
        /// <summary>
        /// 物料类型
        /// </summary>
        public SkuType SkuType { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Required(ErrorMessage ="物料编码必填")]
        public string Sku { get; set; }
        /// <summary>
        /// 特殊物料
        /// </summary>
        public YesOrNo Special { get; set; }
        /// <summary>
        /// 分配类型
        /// </summary>
        public AllocateType AllocateType { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Required(ErrorMessage = "物料名称必填")]
        public string SkuName { get; set; }
        /// <summary>
        /// 替代sku
        /// </summary>
        public string AltSku { get; set; }
        /// <summary>
        /// 物料规格
        /// </summary>
        public string SkuSpec { get; set; }
        /// <summary>
        /// 物料组
        /// 色系号
        /// </summary>
        public string SkuGroup { get; set; }
        /// <summary>
        /// 商品组
        /// 款式号
        /// </summary>
        public string ProductGroup { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        [Required(ErrorMessage = "单位必填")]
        public string Uom { get; set; }
        /// <summary>
        /// 包装键
        /// </summary>
        [Required(ErrorMessage = "包装键必填")]
        public string PackKey { get; set; }
        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }
        /// <summary>
        /// 平均箱重
        /// </summary>
        public decimal? AvgCaseWeight { get; set; }
        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? Grossweight { get; set; }
        /// <summary>
        /// 净重
        /// </summary>
        public decimal? Netweight { get; set; }
        /// <summary>
        /// 允许合并拣货
        /// </summary>
        public YesOrNo AllowConsolidation { get; set; }
        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal? SafetyStock { get; set; }
        /// <summary>
        /// 上限库存
        /// </summary>
        public decimal? HighStock { get; set; }
        /// <summary>
        /// 质检类型
        /// </summary>
        public QcType QcType { get; set; }
        /// <summary>
        /// ABC类型
        /// </summary>
        public Abc Abc { get; set; }
        /// <summary>
        /// 自定义1
        /// </summary>
        public string Udf1 { get; set; }
        /// <summary>
        /// 自定义2
        /// </summary>
        public string Udf2 { get; set; }
        /// <summary>
        /// 自定义3
        /// </summary>
        public string Udf3 { get; set; }
    }
}
