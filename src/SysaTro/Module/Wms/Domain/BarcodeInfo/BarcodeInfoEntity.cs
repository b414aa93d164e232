using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.BarcodeInfo
{
    /// <summary>
    /// 条码信息
    /// </summary>
    public class BarcodeInfoEntity : EntityBase<long>
    {
        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }

        /// <summary>
        /// 条码状态
        /// </summary>
        public BarcodeStatus Status { get; set; }

        /// <summary>
        /// 是否空容器
        /// </summary>
        public YesOrNo IsEmpty { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 是否忽略
        /// </summary>
        public YesOrNo IsIgnore { get; set; }
    }
}
