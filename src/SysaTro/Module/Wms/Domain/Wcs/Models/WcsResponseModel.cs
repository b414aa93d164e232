namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// WCS应答
    /// </summary>
    public class WcsResponseModel
    {
        /// <summary>
        /// 结果代码 1成功
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public string msg { get; set; }
    }
}
