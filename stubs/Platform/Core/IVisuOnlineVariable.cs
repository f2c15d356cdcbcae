// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuOnlineVariable
    {
        void Release(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        double GetValueAsDouble(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void Resume(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        object GetValue(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        bool IsGood(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void WriteValue(object valueToWrite, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
