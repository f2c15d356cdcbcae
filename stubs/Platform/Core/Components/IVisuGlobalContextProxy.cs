// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisuGlobalContextProxy
    {
        void Visu_FctSetByteFlag(PELTELOR.ElreVia.VisuGenerated.ShortWrapper flagsRef, short fullRepaint, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
