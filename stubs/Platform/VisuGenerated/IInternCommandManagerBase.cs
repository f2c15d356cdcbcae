// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IInternCommandManagerBase
    {
        void ExecuteByTag(short tag, IVisu_InternCommandParameters commmandParameters, IGlobalContext globalContext);
    }
}
