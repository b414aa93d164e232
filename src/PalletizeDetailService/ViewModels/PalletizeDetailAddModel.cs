using SysaTro.Module.Wms.Domain;
using EnumCommon = SysaTro.Module.Wms.Domain.EnumCommon;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels
{
    /// <summary>
    /// 添加组盘明细视图模型
    /// </summary>
    public class PalletizeDetailAddModel
    {
        /// <summary>
        /// 组盘单号
        /// </summary>
        public string PalletizeKey { get; set; }

        /// <summary>
        /// 父级组盘明细ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 父级组盘明细编码
        /// </summary>
        public string ParentKey { get; set; }

        /// <summary>
        /// 组盘明细编码
        /// </summary>
        public string CurrentKey { get; set; }

        /// <summary>
        /// 容器层级   0箱 | 1托盘
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 容器条码
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 备用编码
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal? Netweight { get; set; }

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
        /// 状态 0否 | 1是
        /// </summary>
        public EnumCommon.Enabled Enabled { get; set; }
    }
}
