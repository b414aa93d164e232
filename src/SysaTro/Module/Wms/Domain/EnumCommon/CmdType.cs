/*
 * Log operation kind: Add is 1 and Update is 2.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 日志操作类型
    /// </summary>
    public enum CmdType
    {
        Add = 1,

        Update = 2
    }
}
