// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuOnlineManager
    {
        PELTELOR.ElreVia.Core.IVisuOnlineVariable RegisterVariable(object arg0, string variableName, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
