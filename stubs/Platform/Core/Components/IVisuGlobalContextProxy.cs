// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisuGlobalContextProxy
    {
        void Visu_FctSetByteFlag(ShortWrapper flagsRef, short fullRepaint, IGlobalContext globalContext);
    }
}
