/*
 * Unloading method. PLC and AUTO both equal 1, so they are the same value.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 卸货方式
    /// </summary>
    public enum DischargeMode
    {
        PLC = 1,
        AUTO = 1,

        STACKERCRANE = 2,

        DragAGV = 3,

        QuadAGV = 4,

        Manual = 5
    }
}
