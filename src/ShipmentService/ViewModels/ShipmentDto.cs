/*
 * Transfer shape of a shipment header that is mapped both ways with ShipmentEntity. Unlike
 * ShipmentAddModel, it carries an Id and lines typed as ShipmentDetailDto. Most of its strings are
 * nullable with no default, so unset fields stay null instead of empty. It also has no ZoneId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.Area.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Lib.Utils.Core.Helpers;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentDto
    {
        /// <summary>
        /// Id is nullable, so a DTO can be built without an entity id.
        /// </summary>
        public long? Id { get; set; }
        public string? ShipmentKey { get; set; } 
        public string? ExternShipmentKey { get; set; } 
        /// <summary>
        /// ShipmentType defaults to "10", the same as in ShipmentAddModel.
        /// </summary>
        public string? ShipmentType { get; set; } = "10";
        public ShipmentStatus ShipmentStatus { get; set; } = ShipmentStatus.Create;
        /// <summary>
        /// Priority here is a plain int that defaults to 0, while ShipmentAddModel keeps it as int?
        /// and leaves it null.
        /// </summary>
        public int Priority { get; set; } = 0;
        public string? Tactics { get; set; } 
        public string? StorerKey { get; set; } 
        public HoldFlag HoldFlag { get; set; } = HoldFlag.Normal;
        public QcFlag QcFlag { get; set; } = QcFlag.Normal;
        public string? MakerName { get; set; } 
        /// <summary>
        /// OrderDate defaults to the local time at construction. DeliveryDate and ClosedDate
        /// default to DateTimeHelper.DefaultTime.
        /// </summary>
        public DateTime? OrderDate { get; set; } = DateTime.Now;
        public DateTime? DeliveryDate { get; set; } = DateTimeHelper.DefaultTime;
        public string? So { get; set; } 
        public string? BuyerPo { get; set; } 
        /// <summary>
        /// Po and Mo are the only strings here that start empty rather than null.
        /// </summary>
        public string? Po { get; set; } = string.Empty;
        public string? Mo { get; set; } = string.Empty;
        public string? ConsigneeKey { get; set; } 
        public string? CustomerName { get; set; } 
        public string? CustomerContact { get; set; } 
        public string? CustomerPhone { get; set; } 
        public string? CustomerAddress { get; set; }
        public string? DeliverName { get; set; } 
        public string? DeliverPhone { get; set; } 
        public string? CarrierCode { get; set; } 
        public string? CarrierName { get; set; } 
        public string? CarrierPhone { get; set; } 
        public string? Udf1 { get; set; } 
        public string? Udf2 { get; set;} 
        public string? Udf3 { get; set; } 
        public string? Udf4 { get; set; } 
        public string? Udf5 { get; set; } 
        public string? PlaceOfLoading { get; set; } 
        public string? PlaceOfDischarge { get; set; } 
        public string? Remarks { get; set; } 
        public int WhseId { get; set; } = 0;
        public int AreaId { get; set; } = 0;
        public DateTime? ClosedDate { get; set; } = DateTimeHelper.DefaultTime;
        public Enabled Enabled { get; set; } = Enabled.Enable;
        public string? Executer { get; set; } 
        public ExecuteFlag ExecuteFlag { get; set; } = ExecuteFlag.NotExecute;
        /// <summary>
        /// Details starts as an empty list.
        /// </summary>
        public List<ShipmentDetailDto> Details { get; set; } = new List<ShipmentDetailDto>();
        public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.WMS;
        public long? MessageBackupId { get; set; }
    }
}
