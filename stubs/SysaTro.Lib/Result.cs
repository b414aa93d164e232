// Replaces the missing SysaTro.Lib framework: the result types that every service returns.
using System.Collections.Generic;

namespace SysaTro.Lib.Utils.Core.Result
{
    public interface IResultModel
    {
        bool Successful { get; }
        string Msg { get; set; }
    }

    public interface IResultModel<T> : IResultModel
    {
        T Data { get; set; }
        int ResultCode { get; set; }
    }

    public class ResultModel : IResultModel
    {
        public bool Successful { get; set; }
        public string Msg { get; set; }

        public static IResultModel Success() => new ResultModel { Successful = true, Msg = "success" };
        public static IResultModel<T> Success<T>(T data) => new ResultModel<T>().Success(data);
        public static IResultModel Failed(string msg = null) => new ResultModel { Successful = false, Msg = msg };
        public static IResultModel Result(bool success) => success ? Success() : Failed();
        public static IResultModel Result(bool success, string msg) => new ResultModel { Successful = success, Msg = msg };
        public static IResultModel NotExists => Failed("数据不存在");
        public static IResultModel HasExists => Failed("数据已存在");
    }

    public class ResultModel<T> : IResultModel<T>
    {
        public bool Successful { get; set; }
        public string Msg { get; set; }
        public T Data { get; set; }
        /// <summary>The older API's status (1 = success): setting it sets Successful.</summary>
        public int ResultCode { get => Successful ? 1 : 0; set => Successful = value == 1; }

        public IResultModel<T> Success(T data, string msg = "success")
        {
            Successful = true;
            Data = data;
            Msg = msg;
            return this;
        }

        public IResultModel<T> Failed(string msg)
        {
            Successful = false;
            Msg = msg;
            return this;
        }

        public static IResultModel<T> Failed() => new ResultModel<T>().Failed("failed");
    }

    public class QueryResultModel<T>
    {
        public IEnumerable<T> Rows { get; set; }
        public long Total { get; set; }
    }

    public class OptionResultModel
    {
        public string Label { get; set; }
        public object Value { get; set; }
        public object Data { get; set; }
    }

    public class TreeResultModel<TId, TItem>
    {
        public TId Id { get; set; }
        public string Label { get; set; }
        public object Value { get; set; }
        public TItem Item { get; set; }
        public List<TreeResultModel<TId, TItem>> Children { get; set; } = new List<TreeResultModel<TId, TItem>>();
    }

    public class ExcelExportResultModel
    {
        public string FileName { get; set; }
        public string Path { get; set; }
    }

    public static class ResultExtensions
    {
        public static IResultModel ToFailResult(this string msg) => ResultModel.Failed(msg);
        public static IResultModel<T> ToFailResult<T>(this string msg) => new ResultModel<T>().Failed(msg);
        public static IResultModel ToResult(this bool success) => ResultModel.Result(success);
        public static IResultModel<T> ToSuccessResult<T>(this T data) => ResultModel.Success(data);
    }
}
