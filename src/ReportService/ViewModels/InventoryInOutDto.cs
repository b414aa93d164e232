/*
 * Holds one lot-level inbound or outbound row: storer, SKU, lot and area keys, Qty and QtyPicking,
 * the Lottable01 date, an optional ShipmentTime, and Sn, Barcode and BarcodeQty. Unlike the
 * inventory detail classes it has no computed members, only settable properties.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Utils.Core.Extensions;
using System;
namespace SysaTro.Module.Wms.Application.ReportService.ViewModels
{
    /// <summary>
    /// 批次出入库明细 
    /// </summary>
    public class InventoryInOutDto
    {
        public string StorerKey { get; set; } = string.Empty;
        public string Sku { get; set; } = string.Empty;
        public string SkuName { get; set; } = string.Empty;
        public string SkuSpec { get; set; } = string.Empty;
        public string Uom { get; set; } = string.Empty;
        public string Lot { get; set; } = string.Empty;
        public int? AreaId { get; set; }
        public string? AreaCode { get; set; }
        public string? AreaName { get; set; }
        public decimal Qty { get; set; }
        public decimal QtyPicking { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime Lottable01 { get; set; }
        /// <summary>
        /// Nullable, so null means no shipment time was supplied.
        /// </summary>
        public DateTime? ShipmentTime { get; set; }
        public string Sn { get; set; } = string.Empty;
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; } = string.Empty;
        public decimal BarcodeQty { get; set; } = 0;
    }
}
