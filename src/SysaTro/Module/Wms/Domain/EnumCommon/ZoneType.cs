/*
 * Numbers the zone types 1 to 8, with two names sharing the value 1.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 库区类型
    /// </summary>
    public enum ZoneType
    {
        STORAGE_RM = 1,
        /// <summary>
        /// Equals STORAGE_RM, so converting the value 1 back to a name may give either name.
        /// </summary>
        Normal = 1,

        TEMPSTORAGE_RM = 2,

        BUFFER_RM = 3,

        FQC_RM = 4,

        QuaRecheck_RM = 5,

        Block_RM = 6,

        IQC_FG = 7,

        集货区 = 8
    }
}
