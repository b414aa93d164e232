namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// WCS应答(Sta/Msg)
    /// </summary>
    public class WcsResult
    {
        /// <summary>
        /// 结果 S成功 E失败
        /// </summary>
        public string Sta { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public string Msg { get; set; }
    }
}
