/*
 * Execution flag with three states. 0 is not run, 1 is running and 2 is done. Each group holds
 * names that share one value.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 执行标识
    /// </summary>
    public enum ExecuteFlag
    {
        NotExecute = 0,
        Free = 0,
        None = 0,
        Default = 0,

        Executing = 1,
        Running = 1,
        Execute = 1,

        Done = 2,
        Completed = 2
    }
}
