/*
 * Conveyor task message sent to WCS, carrying one task's barcode and its start and end points.
 */
using System;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 输送线任务下发报文(HG_IssueConveyorToWCS)
    /// </summary>
    public class SendConveyorTask
    {
        public string reqSource { get; set; }
        public string taskId { get; set; }
        public string barCode { get; set; }
        public string startPoint { get; set; }
        public string endpoint { get; set; }
        /// <summary>
        /// This property shares its name with its type and is separate from reqTime.
        /// </summary>
        public DateTime DateTime { get; set; }
        public DateTime reqTime { get; set; }
    }
}
