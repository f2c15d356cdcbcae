// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ChangeParameterAction
    {
        public ChangeParameterAction(object host, object parameterToUpdate, string stValue, bool arg3)
        {
        }
    }
}
