/*
 * Filters an in-memory list by data permissions, then pages it. Each usable permission names a
 * property of T; a row passes only if that property's value, as trimmed invariant text, is in the
 * allowed set. Permissions combine so that a row must pass every applicable one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SysaTro.Module.Cms.Domain.AccountDataPermission
{
    /// <summary>
    /// 数据权限过滤扩展
    /// </summary>
    public static class QueryDataPermissionExtensions
    {
        /// <summary>
        /// 数据权限
        /// </summary>
        public class DataPermission
        {
            /// <summary>
            /// 属性名称
            /// </summary>
            public string PropertyName { get; set; }

            /// <summary>
            /// 允许的值
            /// </summary>
            public List<object> AllowedValues { get; set; } = new List<object>();
        }

        /// <summary>
        /// 按数据权限过滤并分页（页码从1开始，每页条数不大于0时不分页），返回过滤后的总数
        /// </summary>
        public static (List<T> paginatedData, int totalRecords) FilterByPermissions<T>(this List<T> source, List<DataPermission> permissions, int pageIndex, int pageSize)
        {
            // A null source or a null permission list acts as empty. Filtering is deferred until
            // the list is materialized.
            IEnumerable<T> rows = source ?? new List<T>();
            foreach (var permission in permissions ?? new List<DataPermission>())
            {
                // A permission without values, or on a property the row type lacks, restricts nothing.
                if (permission == null || string.IsNullOrWhiteSpace(permission.PropertyName) || permission.AllowedValues == null || permission.AllowedValues.Count == 0)
                {
                    continue;
                }
                var property = typeof(T).GetProperty(permission.PropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    continue;
                }
                // The set is built once per permission and compares case-insensitively, with null
                // values dropped. For example, allowed [1,"A "] becomes {"1","A"} and matches a
                // value of 1 or "a".
                var allowed = new HashSet<string>(permission.AllowedValues.Where(v => v != null).Select(ToText), StringComparer.OrdinalIgnoreCase);
                // Each Where stacks on the previous one. A null row, or a null property value,
                // never passes.
                rows = rows.Where(row =>
                {
                    var value = row == null ? null : property.GetValue(row);
                    return value != null && allowed.Contains(ToText(value));
                });
            }

            // The total counts rows after filtering and before paging.
            var filtered = rows.ToList();
            if (pageSize <= 0)
            {
                return (filtered, filtered.Count);
            }
            // A page index below 1 is treated as 1. For example, index 3 with size 10 skips 20
            // rows and takes up to 10.
            var index = Math.Max(pageIndex, 1);
            return (filtered.Skip((index - 1) * pageSize).Take(pageSize).ToList(), filtered.Count);
        }

        /// <summary>
        /// A value that converts to null becomes an empty string before trimming.
        /// </summary>
        private static string ToText(object value)
            => (Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty).Trim();
    }
}
