/*
 * Device state. All names valued 0, including ON and Use, mean idle, so a field left at its
 * default value reads as idle. Values 3 to 10 each have exactly one name.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 设备状态
    /// </summary>
    public enum FacilityStatus
    {
        Normal = 0,
        None = 0,
        Idle = 0,
        空闲中 = 0,
        待机 = 0,
        ACIdle = 0,
        /// <summary>
        /// ON and Use are idle (0), not running (1).
        /// </summary>
        ON = 0,
        Use = 0,

        Running = 1,
        运行 = 1,
        工作中 = 1,
        ACWorking = 1,

        Error = 2,
        ERROR = 2,
        Fault = 2,
        ACError = 2,

        ReadcordNotNormal = 3,

        MBD = 4,

        ACUtilizationError = 5,

        ACCommunicationError = 6,

        ACOffline = 7,

        BanRunIn = 8,

        BanRunOut = 9,

        BanRunInOut = 10
    }
}
