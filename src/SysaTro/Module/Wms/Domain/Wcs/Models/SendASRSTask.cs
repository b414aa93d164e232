/*
 * Stacker task message sent to WCS. Every field is a string, so callers format numbers and times
 * before filling it.
 */
namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 堆垛机任务下发报文(HG_IssueStackerToWCS)
    /// </summary>
    public class SendASRSTask
    {
        public string taskId { get; set; }
        public string barCode { get; set; }
        public string barCodeType { get; set; }
        public string posCode { get; set; }
        public string channelCode { get; set; }
        public string endpoint { get; set; }
        public string taskType { get; set; }
        public string wareHouse { get; set; }
        public string define1 { get; set; }
        public string define2 { get; set; }
        /// <summary>
        /// Kept as text here, unlike the DateTime reqTime used in the conveyor messages.
        /// </summary>
        public string reqTime { get; set; }
    }
}
