// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class AddParameterAction
    {
        public AddParameterAction(object host, long boxId, PELTELOR.ElreVia.Utilities.ICFCParameter parameter, bool bPreparedParameter)
        {
        }
    }
}
