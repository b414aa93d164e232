/*
 * Input shape for creating a SKU, also the base of the update model. Most members start with a
 * default (strings empty, numbers zero, enums at fixed values). As a result, the blank-skipping
 * maps in MapperConfig leave a filled record even when input omits fields.
 */
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels
{
    public class SkuMasterDataAddModel
    {
        /// <summary>
        /// ParentKey and Level have no initializer, so they start as null and 0.
        /// </summary>
        public string ParentKey { get; set; }

        public int Level { get; set; }

        public int WhseId { get; set; } = 0;

        public int AreaId { get; set; } = 0;

        public int ZoneId { get; set; } = 0;

        public string StorerKey { get; set; } = string.Empty;

        public SkuType SkuType { get; set; } = SkuType.MultipleSku;
        /// <summary>
        /// Required by default rejects null, empty and whitespace strings, so the empty default
        /// fails validation until a Sku is supplied.
        /// </summary>
        [Required(ErrorMessage = "物料编码必填")]
        public string Sku { get; set; } = string.Empty;

        public YesOrNo Special { get; set; } = YesOrNo.No;

        public AllocateType AllocateType { get; set; } = AllocateType.ManagedStorage;

        public string SkuName { get; set; } = string.Empty;

        public string AltSku { get; set; } = string.Empty;

        public string SkuSpec { get; set; } = string.Empty;

        public string SkuGroup { get; set; } = string.Empty;

        public string ProductGroup { get; set; } = string.Empty;

        public string Uom { get; set; } = string.Empty;

        public string PackKey { get; set; } = string.Empty;

        public ContainerType ContainerType { get; set; } = ContainerType.Case;

        /// <summary>
        /// These five decimals back the plain pass-through properties further down; each starts at
        /// 0.
        /// </summary>
        private decimal avgCaseWeight = 0;
        private decimal grossweight = 0;
        private decimal netweight = 0;

        public YesOrNo AllowConsolidation { get; set; } = YesOrNo.Yes;

        private decimal safetyStock = 0;
        private decimal highStock = 0;

        public QcType QcType { get; set; } = QcType.Pass;

        public Abc Abc { get; set; } = Abc.B;

        public string Udf1 { get; set; } = string.Empty;

        public string Udf2 { get; set; } = string.Empty;

        public string Udf3 { get; set; } = string.Empty;

        public string ImagingSaveId { get; set; } = string.Empty;


        public decimal AvgCaseWeight
        {
            get
            {
                return avgCaseWeight;
            }
            set { avgCaseWeight = value; }
        }

        public decimal Grossweight
        {
            get
            {
                return grossweight;
            }
            set { grossweight = value; }
        }

        public decimal Netweight
        {
            get
            {
                return netweight;
            }
            set { netweight = value; }
        }

        public decimal SafetyStock
        {
            get
            {
                return safetyStock;
            }
            set { safetyStock = value; }
        }

        public decimal HighStock
        {
            get
            {
                return highStock;
            }
            set { highStock = value; }
        }

        /// <summary>
        /// A DateTime never prints as empty, so the add-to-entity map always copies this value,
        /// even when the caller left the default.
        /// </summary>
        public DateTime ExpirationTime { get; set; } = DateTimeHelper.DefaultTime;

        public Enabled Enabled { get; set; } = Enabled.Active;

		/// <summary>
		/// MessageIn and MessageOut are the same flags that SkuMasterDataService's report methods
		/// later overwrite in bulk.
		/// </summary>
		public YesOrNo MessageIn { get; set; } = YesOrNo.No;

		public YesOrNo MessageOut { get; set; } = YesOrNo.No;

		public YesOrNo CommingleSku { get; set; } = YesOrNo.No;

		public string GradeFlag { get; set; } = string.Empty;

	}
}
