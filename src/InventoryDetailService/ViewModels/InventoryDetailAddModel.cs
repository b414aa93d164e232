/*
 * Fields posted to create an inventory detail; InventoryDetailUpdateModel adds an Id to them.
 */
using SysaTro.Lib.Data.Abstractions.Attributes;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels
{
    public class InventoryDetailAddModel
    {
        public string InventoryLot { get; set; }
        #region ransom_define
        public int ParentKey { get; set; }
        #endregion

        public int Level { get; set; }
        public string Ctn { get; set; }
        public string Sku { get; set; }
        public string SkuName { get; set; }
        public string AltSku { get; set; }
        public string Barcode { get; set; }
        public string Sn { get; set; }
        /// <summary>
        /// Qty and the int fields are always copied by the add map, since 0 prints "0"; the
        /// nullable weights are skipped when null.
        /// </summary>
        public decimal Qty { get; set; }

        [Precision]
        public decimal? Grossweight { get; set; }

        [Precision]
        public decimal? Netweight { get; set; }

        public Enabled Enabled { get; set; }
    }
}
