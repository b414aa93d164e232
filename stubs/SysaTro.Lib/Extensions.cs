// Replaces the missing SysaTro.Lib framework: the conversion and string extensions that src calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace SysaTro.Lib.Utils.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Null, empty or only white space.</summary>
        public static bool IsNull(this string s) => string.IsNullOrWhiteSpace(s);

        public static bool NotNull(this string s) => !string.IsNullOrWhiteSpace(s);

        public static string FormatTo(this string format, params object[] args) => string.Format(format, args);
    }

    public static class ConvertExtensions
    {
        /// <summary>Whole part of a number; 0 where the value is not a number.</summary>
        public static int ToInt(this object value) => (int)ToDecimal(value);

        public static long ToLong(this object value) => (long)ToDecimal(value);

        /// <summary>The value as a decimal, rounded to <paramref name="decimals"/> places when given; 0 where it is not a number.</summary>
        public static decimal ToDecimal(this object value, int? decimals = null)
        {
            decimal result;
            switch (value)
            {
                case null: return 0;
                case string s: if (!decimal.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) return 0; break;
                case IConvertible c:
                    try { result = c.ToDecimal(CultureInfo.InvariantCulture); }
                    catch (Exception) { return 0; }
                    break;
                default: return ToDecimal(value.ToString(), decimals);
            }
            return decimals.HasValue ? Math.Round(result, decimals.Value) : result;
        }

        public static DateTime ToDate(this DateTime date) => date.Date;
    }

    public static class EnumExtensions
    {
        /// <summary>The enum member's [Description] text, else its name; "" for null.</summary>
        public static string ToDescription(this Enum value)
        {
            if (value == null) return "";
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            var attr = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return attr?.Description ?? name;
        }

        /// <summary>The enum member's numeric value.</summary>
        public static object ToValue(this Enum value) => Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
    }

    public static class ListExtensions
    {
        private class SortItem
        {
            public string PropertyName { get; set; }
            public bool Ascending { get; set; } = true;
        }

        /// <summary>Sorts the list in place by the properties named in a JSON list of {PropertyName, Ascending}; the sort is stable.</summary>
        public static void SortList<T>(this List<T> list, string sortJson)
        {
            if (list == null || string.IsNullOrWhiteSpace(sortJson)) return;
            var items = JsonConvert.DeserializeObject<List<SortItem>>(sortJson);
            if (items == null || items.Count == 0) return;
            IOrderedEnumerable<T> ordered = null;
            foreach (var item in items)
            {
                var prop = typeof(T).GetProperty(item.PropertyName);
                if (prop == null) continue;
                Func<T, object> key = x => prop.GetValue(x);
                ordered = ordered == null
                    ? (item.Ascending ? list.OrderBy(key) : list.OrderByDescending(key))
                    : (item.Ascending ? ordered.ThenBy(key) : ordered.ThenByDescending(key));
            }
            if (ordered == null) return;
            var sorted = ordered.ToList();
            list.Clear();
            list.AddRange(sorted);
        }
    }
}
