using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.InventoryDetail;

namespace SysaTro.Module.Wms.Domain.Picking
{
    /// <summary>
    /// 拣货单
    /// </summary>
    public class PickingEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 来源实体
        /// </summary>
        public string ParentEntity { get; set; }

        /// <summary>
        /// 来源明细ID（出库单明细）
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 出库单号
        /// </summary>
        public string ShipmentKey { get; set; }

        /// <summary>
        /// 拣货单号
        /// </summary>
        public string PickingKey { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public short Priority { get; set; }

        /// <summary>
        /// 拣货状态
        /// </summary>
        public PickingStatus PickingStatus { get; set; }

        /// <summary>
        /// 储位ID
        /// </summary>
        public int Loc { get; set; }

        /// <summary>
        /// 拣货站点ID
        /// </summary>
        public int PickStation { get; set; }

        /// <summary>
        /// 打包站点ID
        /// </summary>
        public int PackStation { get; set; }

        /// <summary>
        /// 组号
        /// </summary>
        public string GroupNo { get; set; }

        /// <summary>
        /// 库存批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 入库批次
        /// </summary>
        public string ReceiptLot { get; set; }

        /// <summary>
        /// 参考批次
        /// </summary>
        public string RefLot { get; set; }

        /// <summary>
        /// 托盘条码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 外箱码
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 料号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 替代料号
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal QtyPicking { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal QtyAllocated { get; set; }

        /// <summary>
        /// 已拣数量
        /// </summary>
        public decimal QtyPicked { get; set; }

        /// <summary>
        /// 批次属性01
        /// </summary>
        public DateTime? Lottable01 { get; set; }

        /// <summary>
        /// 批次属性02
        /// </summary>
        public DateTime? Lottable02 { get; set; }

        /// <summary>
        /// 批次属性03
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 批次属性04
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 批次属性05
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 批次属性06
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 批次属性09
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 批次属性10
        /// </summary>
        public string Lottable10 { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PoLine { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string Mo { get; set; }

        /// <summary>
        /// 工单行号
        /// </summary>
        public string MoLine { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal? Netweight { get; set; }

        /// <summary>
        /// 执行者
        /// </summary>
        public string Executer { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 拣货任务行的库存条码（非列；普通行为空）
        /// </summary>
        public InventoryDetailEntity TaskDetail { get; private set; }

        /// <summary>
        /// 拣货单ID
        /// </summary>
        public long PickingId => TaskDetail == null ? Id : _pickingId;

        /// <summary>
        /// 库存ID
        /// </summary>
        public long InventoryHeaderId => _inventoryHeaderId;

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode => TaskDetail?.Barcode;

        /// <summary>
        /// 条码所属库存批次
        /// </summary>
        public string InventoryLot => TaskDetail?.InventoryLot;

        /// <summary>
        /// 条码数量
        /// </summary>
        public decimal Qty => TaskDetail?.Qty ?? default;

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn => TaskDetail?.Sn;

        /// <summary>
        /// 包装层级
        /// </summary>
        public int Level => TaskDetail?.Level ?? default;

        /// <summary>
        /// 上级条码
        /// </summary>
        public int ParentKey => TaskDetail?.ParentKey ?? default;

        /// <summary>
        /// 来源单据行号
        /// </summary>
        public int SourceOrderLine => TaskDetail?.SourceOrderLine ?? default;

        private long _pickingId;

        private long _inventoryHeaderId;

        /// <summary>
        /// 生成拣货任务行：拣货字段取本单，Id 取条码ID
        /// </summary>
        public PickingEntity ForTaskDetail(InventoryDetailEntity detail, long inventoryId)
        {
            var row = (PickingEntity)MemberwiseClone();
            row.TaskDetail = detail;
            row._pickingId = Id;
            row._inventoryHeaderId = inventoryId;
            row.Id = detail.Id;
            return row;
        }
    }
}
