// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableConfigurations : IEnumerable<Configuration>
    {
        Configuration FirstOrDefault();
    }
}
