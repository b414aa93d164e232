/*
 * Logistics task state, in steps of ten. Values 50 (cancelled), 60 (failed) and 70 (idle failure)
 * extend the four in the summary. Because many names share each value, calling ToString on a
 * stored state returns one of those names, and .NET does not say which, so display text should
 * come from the Description.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 物流任务状态 10：未开始 20：已下发 30：执行中 40：已完成
    /// </summary>
    public enum LogisticsStatus
    {
        /// <summary>
        /// Every name in this group equals 10.
        /// </summary>
        [Description("未开始")]
        TaskNotStarted = 10,
        TaskReady = 10,
        Ready = 10,
        TaskWaitting = 10,
        Waiting = 10,
        New = 10,
        新建 = 10,
        Created = 10,
        创建 = 10,
        已创建任务 = 10,
        CreateOrder = 10,
        START = 10,
        Produced = 10,
        LDpending = 10,
        待生成 = 10,
        任务生成 = 10,

        /// <summary>
        /// Every name from TaskIssued to InProgress equals 20.
        /// </summary>
        [Description("已下发")]
        TaskIssued = 20,
        Issued = 20,
        生成下发 = 20,
        TaskBegin = 20,
        MovingToWCS = 20,
        LDloadprocessing = 20,
        Submitted = 20,
        Assigned = 20,
        ASSIGN = 20,
        Processing = 20,
        InProgress = 20,

        [Description("执行中")]
        TaskExecuting = 30,
        Executing = 30,
        EXECUTING = 30,
        IsExecuted = 30,
        Counting = 30,
        /// <summary>
        /// Completed and TransferIn carry 30, the executing value, not the finished value 40.
        /// </summary>
        Completed = 30,
        TransferIn = 30,

        /// <summary>
        /// Closed, ConfirmProcessing and DELIVERED also equal 40.
        /// </summary>
        [Description("已完成")]
        TaskFinished = 40,
        Finished = 40,
        FINISHED = 40,
        TaskCompleted = 40,
        Closed = 40,
        ConfirmProcessing = 40,
        DELIVERED = 40,

        /// <summary>
        /// Cancel and Dropped equal 50.
        /// </summary>
        [Description("已取消")]
        TaskCancel = 50,
        Cancel = 50,
        Dropped = 50,

        /// <summary>
        /// TaskError and Error equal 60.
        /// </summary>
        [Description("执行失败")]
        MissionExecutionFailed = 60,
        TaskError = 60,
        Error = 60,

        [Description("空闲失败")]
        TaskIdleFailed = 70
    }
}
