/*
 * A query input that holds only a barcode string.
 */
using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels
{
    public class RFSQueryModel
    {
        public string Barcode { get; set; }
    }
}
