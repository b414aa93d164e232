/*
 * Input for adding a pick order header, and through PickingUpdateModel the shape used for editing
 * one. PickingService.Create reads it as the header, refusing a null or zero ParentId, and Add and
 * Create map it to a PickingEntity through a map that skips null and empty-string members. Several
 * members start with defaults, so a value the client omits is not always null.
 */
using SysaTro.Lib.Data.Abstractions.Attributes;
using SysaTro.Module.Wms.Application.PickingDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.PickingService.ViewModels
{
    public  class PickingAddModel
    {



        /// <summary>
        /// WhseId and AreaId are non-nullable ints, so the add map always copies them, as 0 when
        /// omitted.
        /// </summary>
        public int WhseId
        {
            get;
            set;
        }

        public int AreaId
        {
            get;
            set;
        }
        /// <summary>
        /// 拣货单来源
        /// </summary>

        public string ParentEntity
        {
            get;
            set;
        }

    

        /// <summary>
        /// 出库单id
        /// </summary>
        public long? ParentId
        {
            get;
            set;
        }
        public string ShipmentKey
        {
            get;
            set;
        }
        /// <summary>
        /// Add and Create overwrite the mapped PickingKey with a generated key, so a value sent
        /// here does not reach the stored header.
        /// </summary>
        public string PickingKey
        {
            get;
            set;
        }
        public short? Priority
        {
            get;
            set;
        }

        public string Lot
        {
            get;
            set;
        }

        public string RefLot
        {
            get;
            set;
        }

        public string Lpn
        {
            get;
            set;
        }

        /// <summary>
        /// 箱贴码
        /// </summary>
        public string Ctn
        {
            get;
            set;
        }

        /// <summary>
        /// 条码
        /// </summary>
        public string Sku
        {
            get;
            set;
        }
        public string SkuName
        {
            get;
            set;
        }
        public string AltSku
        {
            get;
            set;
        }

        public decimal? QtyPicking
        {
            get;
            set;
        }

        public decimal? QtyAllocated
        {
            get;
            set;
        }

        public decimal? QtyPicked
        {
            get;
            set;
        }

        public string GroupNo
        {
            get;
            set;
        }
        /// <summary>
        /// Defaults set on construction: status ALLOCATED, Loc, PickStation and PackStation 0,
        /// Executer "WMS", the two dates the current time, and Po, PoLine, Mo and MoLine empty; the
        /// empty strings are skipped by the add map, while the update map copies all of them.
        /// </summary>
        public PickingStatus PickingStatus { get; set; } = PickingStatus.ALLOCATED;
        
        /// <summary>
        /// 拣货位置 1 插入下游位置
        /// </summary>
        public int? Loc { get; set; } = 0;
        /// <summary>
        /// 收货批次
        /// </summary>
        public string ReceiptLot { get; set; } = string.Empty;
        /// <summary>
        /// 拣选台
        /// </summary>
        public int? PickStation { get; set; } = 0;
        /// <summary>
        /// 装箱
        /// </summary>
        public int? PackStation { get; set; } = 0;
        /// <summary>
        /// 订单生成方式
        /// </summary>
        public string Executer { get; set; } = "WMS";
        /// <summary>
        /// Nullable, so an omitted value is skipped by the add map rather than written.
        /// </summary>
        public Enabled? Enabled
        {
            get;
            set;
        }
        public string Remarks    {
            get;
            set;
        }
        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; } = string.Empty;
        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PoLine { get; set; } = string.Empty;
        /// <summary>
        /// 生产单号
        /// </summary>
        public string Mo { get; set; } = string.Empty;
        /// <summary>
        /// 生产单行号
        /// </summary>
        public string MoLine { get; set; } = string.Empty;
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? Lottable01 { get; set; } = DateTime.Now;
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? Lottable02 { get; set; } = DateTime.Now;
        /// <summary>
        /// Lottable03 to Lottable10 have no defaults and stay null unless sent.
        /// </summary>
        public string Lottable03 { get; set; }
        public string Lottable04 { get; set; }
        public string Lottable05 { get; set; }
        public string Lottable06 { get; set; }
        public string Lottable07 { get; set; }
        public string Lottable08 { get; set; }
        public string Lottable09 { get; set; }
        public string Lottable10 { get; set; }
        /// <summary>
        /// 毛重
        /// </summary>
        [Precision]
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        [Precision]
        public decimal? Netweight { get; set; }
        /// <summary>
        /// Create reads detail lines from PickingCreateModel.Details, not from this list.
        /// </summary>
        public List<PickingDetailAddModel> Details { get; set; } = new List<PickingDetailAddModel>();
    }
}
