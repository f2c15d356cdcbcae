// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ChangeParameterDataAction
    {
        public ChangeParameterDataAction(object host, ICFCParameter2 parameterToUpdate, ICFCParameter2 parameterNew, bool arg3)
        {
        }
    }
}
