// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrameManagerBase
    {
        void SwitchToVisu(string visuAssigment, object clientData, short index, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);
    }
}
