// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IVisuManagerBase
    {
        void LastMainVisu(object clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void NextMainVisu(object clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void SetMainVisu(object clientData, object arg1, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
