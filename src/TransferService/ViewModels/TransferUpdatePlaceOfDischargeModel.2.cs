using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 调拨单修改目的地模型
    /// </summary>
    public class TransferUpdatePlaceOfDischargeModel
    {
        /// <summary>
        /// 调拨单ID
        /// </summary>
        [Required(ErrorMessage = "调拨单ID不能为空")]
        public long Id { get; set; }

        /// <summary>
        /// 调度任务ID
        /// </summary>
        [Required(ErrorMessage = "调度任务ID不能为空")]
        public long LogisticsTaskId { get; set; }

        /// <summary>
        /// 到达点
        /// </summary>
        public string PlaceOfDischarge { get; set; } = string.Empty;
    }
}
