// Replaces the missing SysaTro.Lib framework: query, export and import models, and the view-model attributes.
using System;

namespace SysaTro.Lib.Data.Query
{
    public enum ExportMode
    {
        /// <summary>The rows of the current page's query.</summary>
        Current
    }

    public class QueryPagingModel
    {
        /// <summary>1-based page number.</summary>
        public int Index { get; set; } = 1;
        public int Size { get; set; } = 15;
    }

    public class ExportModel
    {
        public ExportMode Mode { get; set; } = ExportMode.Current;
        public string FileName { get; set; }
    }

    /// <summary>Base of the domain query models.</summary>
    public class QueryModel
    {
        public QueryPagingModel Page { get; set; } = new QueryPagingModel();
        public bool IsPaging { get; set; } = true;
        public long TotalCount { get; set; }
        public ExportModel Export { get; set; }
        public bool IsExport => Export != null;
        public long ExportCount { get; set; }
        public int ExportCountLimit { get; set; } = 50000;
        public bool IsOutOfExportCountLimit => ExportCount > ExportCountLimit;
    }

    public class ImportModel
    {
        public string FilePath { get; set; }
        /// <summary>1-based row that holds the property names.</summary>
        public int RowProperty { get; set; } = 1;
        /// <summary>1-based first data row.</summary>
        public int DataRowStart { get; set; } = 2;
        /// <summary>1-based first data column.</summary>
        public int DataColStart { get; set; } = 1;
    }
}

namespace SysaTro.Lib.Data.Abstractions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrecisionAttribute : Attribute
    {
        public PrecisionAttribute(int precision = 18, int scale = 4)
        {
            Precision = precision;
            Scale = scale;
        }

        public int Precision { get; }
        public int Scale { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NullableAttribute : Attribute
    {
    }
}
