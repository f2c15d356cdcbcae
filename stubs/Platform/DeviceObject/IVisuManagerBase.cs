// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IVisuManagerBase
    {
        void LastMainVisu(object clientData, IGlobalContext globalContext);

        void NextMainVisu(object clientData, IGlobalContext globalContext);

        void SetMainVisu(object clientData, object arg1, IGlobalContext globalContext);
    }
}
