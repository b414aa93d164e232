/*
 * WCS task states where several names share one number, so every alias maps to the same state.
 */
namespace SysaTro.Module.Wms.Domain.Wcs.Enums
{
    /// <summary>
    /// WCS任务状态
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// Converting value 1 back to text may give any one of these names.
        /// </summary>
        NEW = 1,
        Create = 1,
        issue = 1,
        设备自动开始 = 1,

        END = 2,
        Finish = 2,

        TASK_EXECUTING = 3,

        cancel = 4
    }
}
