/*
 * Device kind. The names within each group share one value. For example, 堆垛机, Stacker, STACKER,
 * AUTO and FifoTunnel are all 1.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum FacilityType
    {
        堆垛机 = 1,
        Stacker = 1,
        STACKER = 1,
        AUTO = 1,
        FifoTunnel = 1,

        输送线 = 2,
        输送机 = 2,

        AGV = 3,

        四向车 = 4,

        穿梭板 = 5,

        提升机 = 6,
        升降机 = 6,

        往复提升机 = 7,

        人工 = 8,
        Manual = 8
    }
}
