using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.InventoryService.ViewModels
{
    /// <summary>
    /// Request for building from several stock records: Type selects the condition, Ids lists
    /// record keys, and TotalQty is the quantity to make.
    /// </summary>
    public class InventoryListSubmitModel
    {
        ///<summary>
        ///条件类型
        ///</summary>
        public int Type { get; set; }

        ///<summary>
        ///主键集合
        ///</summary>
        public List<long> Ids { get; set; }

        ///<summary>
        ///制作数量
        ///</summary>
        public decimal TotalQty { get; set; }

        ///<summary>
        ///库存明细集合
        ///</summary>
        public List<InventoryConditonModel> InventoryConditons { get; set; } = new List<InventoryConditonModel>();

        ///<summary>
        ///主库存汇总
        ///</summary>
        public string PrimaryConditons { get; set; }
    }

    /// <summary>
    ///单个库存结存的筛选条件
    /// </summary>
    public class InventoryConditonModel
    {
        ///<summary>
        ///物料代码
        ///</summary>
        public string Sku { get; set; } = string.Empty;

        ///<summary>
        ///上架时间
        ///</summary>
        public string Lottable03 { get; set; } = string.Empty;

        ///<summary>
        ///库存批次
        ///</summary>
        public string Lottable04 { get; set; } = string.Empty;

        ///<summary>
        ///失效日期
        ///</summary>
        public string Lottable05 { get; set; } = string.Empty;

        ///<summary>
        ///供应商批次
        ///</summary>
        public string Lottable06 { get; set; } = string.Empty;

        ///<summary>
        ///自定义批次
        ///</summary>
        public string Lottable07 { get; set; } = string.Empty;

        ///<summary>
        ///检验单号
        ///</summary>
        public string Lottable08 { get; set; } = string.Empty;

        ///<summary>
        ///生产日期
        ///</summary>
        public string Lottable09 { get; set; } = string.Empty;

        ///<summary>
        ///备注
        ///</summary>
        public string Lottable10 { get; set; } = string.Empty;
    }
}
