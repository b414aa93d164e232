namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// ABC分类
    /// </summary>
    public enum Abc
    {
        B = 2
    }
}
