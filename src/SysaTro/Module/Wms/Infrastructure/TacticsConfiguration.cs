using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Infrastructure
{
    /// <summary>
    /// 工序策略配置
    /// </summary>
    public class TacticsConfiguration
    {
        /// <summary>
        /// 工序
        /// </summary>
        public WorkflowStep WorkflowStep { get; set; }

        /// <summary>
        /// 策略
        /// </summary>
        public WorkflowTactics StepTactics { get; set; }

        /// <summary>
        /// 策略参数
        /// </summary>
        public string StepTacticsParams { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
