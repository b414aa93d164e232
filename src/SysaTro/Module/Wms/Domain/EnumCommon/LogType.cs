/*
 * Log source: 1 general log, 2 inbound return.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 日志来源类型
    /// </summary>
    public enum LogType
    {
        Log = 1,

        INBOUND_RETURN = 2
    }
}
