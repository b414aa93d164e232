/*
 * Each namespace below holds one empty internal static class; the class exists only so that the
 * namespace is declared and other files can name it in using directives. The same class name
 * repeats in every namespace, and the full names differ, so they do not clash.
 */
namespace SysaTro.Module.Cms.Application.AdminService.Models
{
    /// <summary>
    /// No members; nothing calls into this class.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Cms.Application.AdminService.ViewModels
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Cms.Application.SkuBarcoderService.ViewModels
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Cms.Domain.Article
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Cms.Domain.ArticleType
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Cms.Domain.Content
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SysaTro.Module.Cms.Infrastructure.Queries
{
    internal static class NamespacePlaceholder
    {
    }
}
