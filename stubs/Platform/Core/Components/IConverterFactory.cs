// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IConverterFactory
    {
        PELTELOR.ElreVia.ProfinetIO.Util.ISubmoduleConverter GetSubmoduleConverter();

        PELTELOR.ElreVia.Core.Components.ISafeSubmoduleConverter GetSafeSubmoduleConverter();
    }
}
