/*
 * Request models for barcode records; a new barcode defaults to an empty, physical, enabled and
 * not-ignored container, and no field is marked required.
 */
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.BarcodeInfoService.ViewModels
{
    public class BarcodeInfoAddModel
    {
        public string Lpn {get; set;}

        public string SourceOrder {get; set;}

        public TakeUpType Status {get; set;} = TakeUpType.Empty;

        /// <summary>
        /// This field is nullable, so a client may send null, and the add map then skips it.
        /// </summary>
        public YesOrNo? IsEmpty {get; set;} = YesOrNo.Y;

        public ContainerType ContainerType { get; set; } = ContainerType.Physical;

        public Enabled Enabled { get; set; } = Enabled.Y;

        public YesOrNo IsIgnore {get; set;} = YesOrNo.N;
    }

    public class BarcodeInfoUpdateModel: BarcodeInfoAddModel
    {
        [Required(ErrorMessage = "请选择要修改的条码信息")]
        public long Id {get; set;}
    }
}
