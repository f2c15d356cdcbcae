// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ClearParametersAction
    {
        public ClearParametersAction(object host, long boxId, bool bParameters, bool bPreparedParameters)
        {
        }
    }
}
