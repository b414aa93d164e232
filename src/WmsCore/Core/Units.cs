/*
 * Implements IUnits with only an empty parameterless constructor and no members.
 */
using SysaTro.Module.Wms.Application.Abstractions;

namespace SysaTro.Module.Wms.Application.WmsCore.Core
{
    public class Units : IUnits
    {
        public Units()
        {
        }
    }
}
