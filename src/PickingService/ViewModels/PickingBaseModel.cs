/*
 * Shared fields for the scan-to-pick task list returned by PickingTaskList and the submission read
 * by PickingDetailList, which derive from it as PickingTaskListDto and PickingSubmitModel. Its
 * taskListDetail list starts empty: PickingTaskList appends inventory rows to it, and
 * PickingDetailList rejects a submission whose list is empty and reads each entry's Id, Barcode,
 * InventoryLot and Qty.
 */
using System;
using System.Collections.Generic;
using SysaTro.Module.Wms.Domain.InventoryDetail;

namespace SysaTro.Module.Wms.Application.PickingService.ViewModels
{
    /// <summary>
    /// 入参
    /// </summary>
    public class PickingBaseModel
    {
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

        public string PickingKey
        {
            get;
            set;
        }

        public long? ParentId
        {
            get;
            set;
        }

        public short? Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Loc, PickStation and PackStation are strings here, while the add model holds them as
        /// nullable ints.
        /// </summary>
        public string Loc
        {
            get;
            set;
        }

        public string Lot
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
        public string PickStation
        {
            get;
            set;
        }
        public string PackStation
        {
            get;
            set;
        }
        public string Remarks
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike the add model, Lottable01 is a non-nullable date here; both dates default to the
        /// time the model is created.
        /// </summary>
        public DateTime Lottable01
        {
            get;
            set;
        } = DateTime.Now;
        public DateTime? Lottable02
        {
            get;
            set;
        } = DateTime.Now;
        /// <summary>
        /// Lottable03 to Lottable10 default to empty strings rather than null.
        /// </summary>
        public string Lottable03
        {
            get;
            set;
        } = string.Empty;
        public string Lottable04
        {
            get;
            set;
        } = string.Empty;
        public string Lottable05
        {
            get;
            set;
        } = string.Empty;
        public string Lottable06
        {
            get;
            set;
        } = string.Empty;
        public string Lottable07
        {
            get;
            set;
        } = string.Empty;
        public string Lottable08
        {
            get;
            set;
        } = string.Empty;
        public string Lottable09
        {
            get;
            set;
        } = string.Empty;
        public string Lottable10
        {
            get;
            set;
        } = string.Empty; 
        
        
        
        
        
        /// <summary>
        /// 扫码拣货领取列表明细
        /// </summary>
        public List<InventoryDetailEntity> taskListDetail { get; set; } = new List<InventoryDetailEntity>();
    }
}  
