namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 调出生成物流任务模型
    /// </summary>
    public class TransferOutLogisticsTaskModel
    {
        /// <summary>
        /// 源批次号
        /// </summary>
        public string ReceiptLot { get; set; } = string.Empty;

        /// <summary>
        /// 起始点
        /// </summary>
        public string Udf01 { get; set; }

        /// <summary>
        /// 目标点
        /// </summary>
        public string Udf02 { get; set; }

        /// <summary>
        /// 用户自定
        /// </summary>
        public string Udf03 { get; set; }

        /// <summary>
        /// 目的地
        /// </summary>
        public string PlaceOfDischarge { get; set; } = string.Empty;

        /// <summary>
        /// 目标库位
        /// </summary>
        public string ToBarCode { get; set; } = string.Empty;

    }
}
