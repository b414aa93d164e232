/*
 * Input for creating a location; it adds nothing to the shared base fields.
 */
namespace SysaTro.Module.Wms.Application.LocationService.ViewModels
{
    public class LocationAddModel : LocationBaseModel
    {
    }
}
