/*
 * Input for creating a shipment header together with its detail lines. Most strings default to
 * empty, and the status, flags and source type start at their create or normal values. As a
 * result, a caller, or the import map that skips null and empty members, only needs to set what it
 * has.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.ShipmentDetail;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentAddModel
    {
        /// <summary>
        /// ShipmentKey and StorerKey have no initializer, so they stay null unless they are set.
        /// </summary>
        public string ShipmentKey { get; set; } 
        public string ExternShipmentKey { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to "10" when the caller sends no type.
        /// </summary>
        public string ShipmentType { get; set; } = "10";
        public ShipmentStatus ShipmentStatus { get; set; } = ShipmentStatus.Create;
        public int? Priority { get; set; }
        public string? Tactics { get; set; } 
        public string StorerKey { get; set; } 
        public HoldFlag HoldFlag { get; set; } = HoldFlag.Normal;
        public QcFlag QcFlag { get; set; } = QcFlag.Normal;
        public string MakerName { get; set; } = string.Empty;
        /// <summary>
        /// The default is the local time at the moment the model is constructed, not at the moment
        /// it is saved.
        /// </summary>
        public DateTime? OrderDate { get; set; } = DateTime.Now;
        /// <summary>
        /// DeliveryDate and ClosedDate default to DateTimeHelper.DefaultTime, not to null.
        /// </summary>
        public DateTime? DeliveryDate { get; set; } = DateTimeHelper.DefaultTime;
        public string So { get; set; } = string.Empty;
        public string BuyerPo { get; set; } = string.Empty;
        public string Po { get; set; } = string.Empty;
        public string Mo { get; set; } = string.Empty;
        public string ConsigneeKey { get; set; } = string.Empty;
        public string CustomerName { get; set; } = string.Empty;
        public string CustomerContact { get; set; } = string.Empty;
        public string CustomerPhone { get; set; } = string.Empty;
        public string CustomerAddress { get; set; } = string.Empty;
        public string DeliverName { get; set; } = string.Empty;
        public string DeliverPhone { get; set; } = string.Empty;
        public string CarrierCode { get; set; } = string.Empty;
        public string CarrierName { get; set; } = string.Empty;
        public string CarrierPhone { get; set; } = string.Empty;
        public string Udf1 { get; set; } = string.Empty;
        public string Udf2 { get; set;} = string.Empty;
        public string Udf3 { get; set; } = string.Empty;
        public string Udf4 { get; set; } = string.Empty;
        public string Udf5 { get; set; } = string.Empty;
        public string PlaceOfLoading { get; set; } = string.Empty;
        public string PlaceOfDischarge { get; set; } = string.Empty;
        public string Remarks { get; set; } = string.Empty;
        /// <summary>
        /// WhseId, AreaId and ZoneId are 0 when not set.
        /// </summary>
        public int WhseId { get; set; } = 0;
        public int AreaId { get; set; } = 0;
        public int ZoneId { get; set; } = 0;
        public DateTime? ClosedDate { get; set; } = DateTimeHelper.DefaultTime;
        public Enabled Enabled { get; set; } = Enabled.Enable;
        /// <summary>
        /// Executer defaults to "WMS".
        /// </summary>
        public string Executer { get; set; } = "WMS";
        public ExecuteFlag ExecuteFlag { get; set; } = ExecuteFlag.NotExecute;
        /// <summary>
        /// Details starts as an empty list, so a header with no lines is still valid to iterate.
        /// </summary>
        public List<ShipmentDetailAddModel> Details { get; set; } = new List<ShipmentDetailAddModel>();
        public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.WMS;
        /// <summary>
        /// MessageBackupId stays null unless it is set.
        /// </summary>
        public long? MessageBackupId { get; set; }
    }
}
