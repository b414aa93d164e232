/*
 * Request model for TransferOutLogisticsTask: ReceiptLot selects rows, PlaceOfDischarge ends the
 * path, and ToBarCode and Udf01–Udf03 are copied onto each new task.
 */
namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    public class TransferOutLogisticsTaskModel
    {

        public string? ReceiptLot { get; set; }

        public string? PlaceOfLoading { get; set; }

        public string? PlaceOfDischarge { get; set; }

        public string? Udf01 { get; set; }

        public string? Udf02 { get; set; }

        public string? Udf03 { get; set; }

        public string? ToBarCode { get; set; }
    }
}
