/*
 * Putaway method, with five distinct values from 1 to 5.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 上架方式
    /// </summary>
    public enum PutawayType
    {
        普通 = 1,

        打标 = 2,

        物料主数据 = 3,

        PutawayHand = 4,

        PutawayRecommend = 5
    }
}
