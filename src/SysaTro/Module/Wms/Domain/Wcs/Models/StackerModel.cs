namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 堆垛机任务报文
    /// </summary>
    public class StackerModel
    {
        /// <summary>
        /// 状态报文(JSON)
        /// </summary>
        public string StackerModelMessage { get; set; }
    }
}
