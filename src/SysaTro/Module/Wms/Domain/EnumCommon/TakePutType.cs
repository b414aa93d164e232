/*
 * Pick and put method: First 1, ForkLift 2.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 取放货方式
    /// </summary>
    public enum TakePutType
    {
        First = 1,

        ForkLift = 2
    }
}
