/*
 * WCS task types, with several spellings sharing each number; values 1 to 3 match the planeType
 * codes for inbound, outbound and move.
 */
namespace SysaTro.Module.Wms.Domain.Wcs.Enums
{
    /// <summary>
    /// WCS任务类型
    /// </summary>
    public enum TaskType
    {
        In = 1,
        Inbound = 1,
        StorageIn = 1,

        Out = 2,
        Outbound = 2,
        OutStorage = 2,

        Move = 3,
        Mvoe = 3,
        MoveStorage = 3,
        搬运 = 3,

        MSInventory = 4,

        PlanSupply = 5,

        PICK_TASK = 6
    }
}
