/*
 * Request models for container master data: a container type with optional code, name, warehouse,
 * area and zone scope, dimensions, gross weight, and vendor, customer or product filters.
 */
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.ContainerMasterDataService.ViewModels
{
    public class ContainerMasterDataAddModel
    {
        /// <summary>
        /// Nullable reference annotations mark which fields may be left unset; only BarcodePrefix
        /// defaults to an empty string instead of null.
        /// </summary>
        public string? ContainerCode { get; set; }

        public ContainerType ContainerType { get; set; } = ContainerType.Physical;

        public string? ContainerName { get; set; }

        public int? WhseId { get; set; }

        public int? AreaId { get; set; }

        public int? ZoneId { get; set; }

        public decimal? Length { get; set; }

        public decimal? Width { get; set; }

        public decimal? Height { get; set; }

        public decimal? Grossweight { get; set; }

        public string BarcodePrefix { get; set; } = string.Empty;

        public string? Vender { get; set; }

        public string? Customer { get; set; }

        public string? Sku { get; set; }

        public string? SkuGroup { get; set; }

        public string? ProductGroup { get; set; }

        public Enabled Enabled { get; set; } = Enabled.Y;
    }

    /// <summary>
    /// Adds the required long Id of the record being edited.
    /// </summary>
    public class ContainerMasterDataUpdateModel: ContainerMasterDataAddModel
    {
        [Required(ErrorMessage = "请选择要修改的容器数据")]
        public long Id { get; set; }
    }
}
