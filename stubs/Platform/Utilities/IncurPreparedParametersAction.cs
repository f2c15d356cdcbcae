// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class IncurPreparedParametersAction
    {
        public IncurPreparedParametersAction(object host, LList<ICFCParameter> parameters)
        {
        }
    }
}
