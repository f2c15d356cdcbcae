// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ChangeParameterDataAction
    {
        public ChangeParameterDataAction(object host, PELTELOR.ElreVia.CFCObject.ICFCParameter2 parameterToUpdate, PELTELOR.ElreVia.CFCObject.ICFCParameter2 parameterNew, bool arg3)
        {
        }
    }
}
