// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IConverterFactory
    {
        ISubmoduleConverter GetSubmoduleConverter();

        ISafeSubmoduleConverter GetSafeSubmoduleConverter();
    }
}
