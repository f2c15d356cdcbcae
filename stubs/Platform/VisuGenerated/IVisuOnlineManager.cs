// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuOnlineManager
    {
        IVisuOnlineVariable RegisterVariable(object arg0, string variableName, IGlobalContext globalContext);
    }
}
