using System;

namespace SysaTro.Module.pm1350.Application.WMSAutomationService.ViewModels
{
    /// <summary>
    /// Shared fields for the task messages; ReportTaskCompleteModel, RequestCancelTaskModel and
    /// RequestInWHTaskModel inherit them. ReportTaskPointModel does not, so it has no Define
    /// fields, and it carries its own ReqID, TaskNo and RequestTime instead of ReqSource, TaskId
    /// and ReqTime.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// 生产来源标识 WMS.50开头的表示类型 改造后期不同类型生产的hasid不一致时根据此判断适配
        /// </summary>
        public string ReqSource { get; set; }

        // 任务编号
        public string TaskId { get; set; }


        /// <summary>
        /// Define1 is not read or set by any of these models, so its meaning rests on the parties
        /// that fill it.
        /// </summary>
        public string Define1 { get; set; }

        /// <summary>
        /// hasid 关联 对应的设备id
        /// </summary>
        public string Define2 { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime ReqTime { get; set; }
    }

    /// <summary>
    /// 实际任务完成上报
    /// </summary>
    public class ReportTaskCompleteModel : BaseModel
    {
        /// <summary>
        /// 任务原始编号
        /// </summary>
        public string RefTaskId { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }
        /// <summary>
        /// 载体编码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 载体类型
        /// </summary>
        public string ContainerType { get; set; }
        /// <summary>
        /// 起始点
        /// </summary>
        public string FromLocationCode { get; set; }
    }

    /// <summary>
    /// 任务节点完成上报
    /// </summary>
    public class ReportTaskPointModel
    {
        /// <summary>
        /// 请求id
        /// </summary>
        public string ReqID { get; set; }
        /// <summary>
        /// 任务原始编号
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }
        /// <summary>
        /// 载体编码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 载体类型
        /// </summary>
        public string ContainerType { get; set; }
        /// <summary>
        /// 起始点
        /// </summary>
        public string FromLocationCode { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public string Priority { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestTime { get; set; }
    }

    /// <summary>
    /// 请求取消任务
    /// </summary>
    public class RequestCancelTaskModel : BaseModel
    {
        /// <summary>
        /// 原始任务编号
        /// </summary>
        public string RefTaskId { get; set; }
        /// <summary>
        /// 载体编码
        /// </summary>
        public string ContainerCode { get; set; }
        /// <summary>
        /// 载体类型
        /// </summary>
        public string ContainerType { get; set; }
        /// <summary>
        /// 取消后的任务状态
        /// </summary>
        public string TaskState { get; set; }
        /// <summary>
        /// 任务类型存储、搬运等有取消的任务类型
        /// </summary>
        public string TaskType { get; set; }
    }

    /// <summary>
    /// RFID获取所在仓库的搬运任务
    /// </summary>
    public class RequestInWHTaskModel : BaseModel
    {
        /// <summary>
        /// 所在仓库编码
        /// </summary>
        public string WareHouse { get; set; }
        /// <summary>
        /// 载体编码
        /// </summary>
        public string ContainerCode { get; set; }
        /// <summary>
        /// 载体类型
        /// </summary>
        public string ContainerType { get; set; }
        
        /// <summary>
        /// 托盘上物料批号
        /// </summary>
        public string Package { get; set; }
        /// <summary>
        /// 优先级
        /// </summary>
        public string Priority { get; set; }
    }
}
