/*
 * Keeps this namespace present in the assembly through an empty internal static class that has no
 * members.
 */
namespace SysaTro.Module.Wms.Domain.ShipmentDetail.Models
{
    internal static class NamespacePlaceholder
    {
    }
}
