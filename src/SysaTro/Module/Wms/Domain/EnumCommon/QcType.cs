/*
 * Quality check method: 0 unchecked, 1 pass, 2 manual.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 质检方式
    /// </summary>
    public enum QcType
    {
        Unchecked = 0,

        Pass = 1,

        Artificial = 2
    }
}
