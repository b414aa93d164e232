/*
 * Carries a record Id paired with a workstation Id, and both are settable properties.
 */
namespace SysaTro.Module.Wms.Application.InventoryService.ViewModels
{
    public class StdInventoryOutDto
    {
        public long Id { get; set; }
        /// <summary>
        /// 工作站id
        /// </summary>
        public long StationId { get; set; }
    }
}
