namespace SysaTro.Module.Wms.Application.Abstractions
{
    /// <summary>
    /// 单位
    /// </summary>
    public interface IUnits
    {
    }
}
