// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGeneratedAssemblyObjectFactory
    {
        object CreateArray(string typeName, int count, IGlobalContext context);
    }
}
