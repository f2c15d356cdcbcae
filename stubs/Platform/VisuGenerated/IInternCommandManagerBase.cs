// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IInternCommandManagerBase
    {
        void ExecuteByTag(short tag, PELTELOR.ElreVia.VisuGenerated.IVisu_InternCommandParameters commmandParameters, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
