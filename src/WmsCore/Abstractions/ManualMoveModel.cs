namespace SysaTro.Module.Wms.Application.WmsCore.Abstractions
{
    /// <summary>
    /// 手动始末地模型
    /// </summary>
    public class ManualMoveModel
    {
        /// <summary>
        /// 区域
        /// </summary>
        public int? AreaId { get; set; }
        /// <summary>
        /// 层
        /// </summary>
        public int? Layer { get; set; }
        /// <summary>
        /// 始
        /// </summary>
        public string LocFrom { get; set; }
        /// <summary>
        /// 末
        /// </summary>
        public string LocTo { get; set; }
    }
}
