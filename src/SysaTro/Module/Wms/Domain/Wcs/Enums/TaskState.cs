namespace SysaTro.Module.Wms.Domain.Wcs.Enums
{
    /// <summary>
    /// WCS任务状态
    /// </summary>
    public enum TaskState
    {
        NEW = 1,
        Create = 1,
        issue = 1,
        设备自动开始 = 1,

        TASK_EXECUTING = 2,

        END = 3,
        Finish = 3,

        cancel = 4
    }
}
