namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 修改目标站点
    /// </summary>
    public class TransferUpdatePlaceOfDischargeModel
    {
        /// <summary>
        /// 调拨单ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 目标站点
        /// </summary>
        public string? PlaceOfDischarge { get; set; }

        /// <summary>
        /// 调拨任务ID
        /// </summary>
        public int LogisticsTaskId { get; set; }
    }
}
