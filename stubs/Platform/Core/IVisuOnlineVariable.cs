// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuOnlineVariable
    {
        void Release(IGlobalContext globalContext);

        double GetValueAsDouble(IGlobalContext globalContext);

        void Resume(IGlobalContext globalContext);

        object GetValue(IGlobalContext globalContext);

        bool IsGood(IGlobalContext globalContext);

        void WriteValue(object valueToWrite, IGlobalContext globalContext);
    }
}
