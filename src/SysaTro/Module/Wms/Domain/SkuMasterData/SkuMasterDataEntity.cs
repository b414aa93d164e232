using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.SkuMasterData
{
    /// <summary>
    /// 物料主档
    /// </summary>
    public class SkuMasterDataEntity : EntityBase<long>
    {
        /// <summary>
        /// 父级编码
        /// </summary>
        public string ParentKey { get; set; }

        /// <summary>
        /// 级别
        /// </summary>
        public int Level { get; set; }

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
        public string SkuName { get; set; }

        /// <summary>
        /// 替代物料
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string SkuSpec { get; set; }

        /// <summary>
        /// 物料组
        /// </summary>
        public string SkuGroup { get; set; }

        /// <summary>
        /// 产品组
        /// </summary>
        public string ProductGroup { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Uom { get; set; }

        /// <summary>
        /// 包装
        /// </summary>
        public string PackKey { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 平均箱重
        /// </summary>
        public decimal AvgCaseWeight { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal Netweight { get; set; }

        /// <summary>
        /// 允许混放
        /// </summary>
        public YesOrNo AllowConsolidation { get; set; }

        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal SafetyStock { get; set; }

        /// <summary>
        /// 最高库存
        /// </summary>
        public decimal HighStock { get; set; }

        /// <summary>
        /// 质检类型
        /// </summary>
        public QcType QcType { get; set; }

        /// <summary>
        /// ABC分类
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

        /// <summary>
        /// 图片ID
        /// </summary>
        public string ImagingSaveId { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime ExpirationTime { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 入库报文
        /// </summary>
        public YesOrNo MessageIn { get; set; }

        /// <summary>
        /// 出库报文
        /// </summary>
        public YesOrNo MessageOut { get; set; }

        /// <summary>
        /// 混放物料
        /// </summary>
        public YesOrNo CommingleSku { get; set; }

        /// <summary>
        /// 等级标记（与存储标记比较，"01"为最高等级）
        /// </summary>
        public string GradeFlag { get; set; }
    }
}
