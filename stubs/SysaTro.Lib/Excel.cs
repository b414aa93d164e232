// Replaces the missing SysaTro.Lib framework: Excel export and import on MiniExcel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniExcelLibs;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Core.Result;

namespace SysaTro.Lib.Excel.Abstractions
{
    public interface IExcelHandler
    {
        ExcelExportResultModel Export<T>(ExportModel export, IEnumerable<T> data);
        IList<T> Import<T>(ImportModel model, IList<T> list);
    }

    /// <summary>Writes .xlsx files into a folder, and reads them into lists.</summary>
    public class ExcelHandler : IExcelHandler
    {
        private readonly string _folder;

        public ExcelHandler(string folder)
        {
            _folder = folder;
        }

        public ExcelExportResultModel Export<T>(ExportModel export, IEnumerable<T> data)
        {
            Directory.CreateDirectory(_folder);
            var name = $"{(string.IsNullOrWhiteSpace(export?.FileName) ? typeof(T).Name : export.FileName)}_{DateTime.Now:yyyyMMddHHmmssfff}.xlsx";
            var path = Path.Combine(_folder, name);
            MiniExcel.SaveAs(path, (data ?? Enumerable.Empty<T>()).ToList());
            return new ExcelExportResultModel { FileName = name, Path = path };
        }

        /// <summary>Fills the list from the sheet: property names in row RowProperty, data from row DataRowStart and column DataColStart.</summary>
        public IList<T> Import<T>(ImportModel model, IList<T> list)
        {
            var rows = MiniExcel.Query(model.FilePath, useHeaderRow: false)
                .Cast<IDictionary<string, object>>()
                .Select(r => r.Values.ToList())
                .ToList();
            if (rows.Count < model.RowProperty) return list;
            var names = rows[model.RowProperty - 1];
            for (var r = model.DataRowStart - 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Skip(model.DataColStart - 1).All(v => v == null || v.ToString() == "")) continue;
                var item = Activator.CreateInstance<T>();
                for (var c = model.DataColStart - 1; c < row.Count && c < names.Count; c++)
                {
                    var prop = names[c] == null ? null : typeof(T).GetProperty(names[c].ToString().Trim());
                    if (prop == null || !prop.CanWrite || row[c] == null || row[c].ToString() == "") continue;
                    prop.SetValue(item, ConvertCell(row[c], prop.PropertyType));
                }
                list.Add(item);
            }
            return list;
        }

        private static object ConvertCell(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum) return value is string s && !decimal.TryParse(s, out _) ? Enum.Parse(target, s, true) : Enum.ToObject(target, Convert.ToInt32(value));
            if (target == typeof(string)) return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (target == typeof(DateTime) && value is double d) return DateTime.FromOADate(d);
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
