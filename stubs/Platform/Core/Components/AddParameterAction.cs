// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public class AddParameterAction
    {
        public AddParameterAction(object host, long boxId, ICFCParameter parameter, bool bPreparedParameter)
        {
        }
    }
}
