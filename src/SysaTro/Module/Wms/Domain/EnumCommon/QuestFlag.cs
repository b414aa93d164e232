namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 请求标识
    /// </summary>
    public enum QuestFlag
    {
        Yes = 1
    }
}
