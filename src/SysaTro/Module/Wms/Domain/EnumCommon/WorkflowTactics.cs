/*
 * Workflow tactic codes. The thousands digit groups them: 1xxx inbound checks, 2xxx pallet, 3xxx
 * order creation, 4xxx allocation, 9xxx data filtering. StepTactics defines constants equal to
 * 9001.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 工序策略
    /// </summary>
    public enum WorkflowTactics
    {
        货主校验 = 1001,

        料号校验 = 1002,

        绑定入库登记 = 1003,

        过账时自动绑定入库登记 = 1004,

        组盘后自动上架 = 2001,

        T3011出库单创建自动分配 = 3011,

        OnlyMaterial = 4010,

        StorageToOneStepMove = 4013,

        StockCreateEmptyBox = 4040,

        AllocScanCode = 4080,

        DS_ALLOC_0001 = 4101,

        DS_ALLOC_0004 = 4104,

        FIFO = 4110,

        AppendAllocate = 4120,

        基于货主包含关系过滤数据 = 9001,

        TacticsMatching = 9002
    }
}
