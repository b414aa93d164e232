/*
 * Makes each listed namespace under the WMS domain hold at least one type, so that the namespace
 * exists in the compiled assembly. A C# namespace with no types cannot be named in a using
 * directive. Each empty internal static class below serves only to make its namespace exist. None
 * of them has members, none can be instantiated, and none is visible outside the assembly.
 */
namespace SysaTro.Module.Wms.Domain
{
    /// <summary>
    /// The same class name can repeat in every block without a clash, because each copy sits in a
    /// different namespace and so has a distinct full name.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Area.ViewModels
{
    /// <summary>
    /// Removing a placeholder is harmless only if its namespace already gets another type from this
    /// assembly. Otherwise, any using directive naming that namespace stops compiling.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Container
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.DimWarehouse
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.DimWhArea.Models
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.EnumCommon.Models
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Inventory.Interfaces
{
    /// <summary>
    /// Nested namespaces such as Interfaces or Models need placeholders of their own. A type in the
    /// parent namespace does not make a child namespace exist.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.InventoryCount
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.InventoryHold.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.InventoryLedger
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.LocationDefinition
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.LogisticsTask.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Onsite
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Order
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Package
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Palletize.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.PickDetail
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Receipt.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.SkuConfig
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.SkuMasterData.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.SkuPackage
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.SkuRotationConfig
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.SkuShelfLife
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.SkuWeightConfig
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Sto
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Stocktake.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.StocktakeDifference.Interfaces
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Targa
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Threshold
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Wms.Domain.Udone
{
    /// <summary>
    /// Because these classes are internal, they add nothing to the assembly's public surface, and
    /// other assemblies see none of them.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
