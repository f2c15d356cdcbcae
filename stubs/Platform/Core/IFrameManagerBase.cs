// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrameManagerBase
    {
        void SwitchToVisu(string visuAssigment, object clientData, short index, IGlobalContext context);
    }
}
