using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.ContainerMasterData
{
    /// <summary>
    /// 容器主档
    /// </summary>
    public class ContainerMasterDataEntity : EntityBase<long>
    {
        /// <summary>
        /// 容器代码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 容器名称
        /// </summary>
        public string ContainerName { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public int? WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 储区ID
        /// </summary>
        public int? ZoneId { get; set; }

        /// <summary>
        /// 长
        /// </summary>
        public decimal? Length { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public decimal? Width { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public decimal? Height { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 条码前缀
        /// </summary>
        public string BarcodePrefix { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string Vender { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public string Customer { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料组
        /// </summary>
        public string SkuGroup { get; set; }

        /// <summary>
        /// 产品组
        /// </summary>
        public string ProductGroup { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
