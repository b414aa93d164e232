namespace SysaTro.Module.Wms.Application.WmsCore.Abstractions
{
    /// <summary>
    /// 业务请求模型
    /// </summary>
    public class BusCheckRequestModel
    {
        /// <summary>
        /// 表单类型
        /// </summary>
        public string BusType { get; set; }
        /// <summary>
        /// 库区编码
        /// </summary>
        public string BusCode { get; set; }
        /// <summary>
        /// 调用接口名称
        /// </summary>
        public string BusInterfaceName { get; set; }
    }
}
