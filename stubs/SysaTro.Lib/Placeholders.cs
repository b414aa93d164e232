// Replaces the missing SysaTro.Lib framework: namespaces that src imports but uses nothing from; each needs one type to exist.

namespace SysaTro.Lib.Currency
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Abstractions.DataRule.Enum
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Abstractions.Query
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Abstractions.Repository
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Abstractions.SqlQueryable
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Core.Extensions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Core.Linq
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Data.Query.Extend
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Mapper.Abstractions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Mapper.AutoMapper.Extensions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Mapping
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.OSS.Abstractions.Models
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Utils.Core.Extends
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Utils.Core.Models
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Utils.Core.ResultAndException
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Utils.Extension
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Lib.Utils.Helper
{
    internal static class NamespacePlaceholder
    {
    }
}
