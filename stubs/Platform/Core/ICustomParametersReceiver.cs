// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface ICustomParametersReceiver
    {
        bool ApplyCustomParameters(Dictionary<string, string> parametersList);
    }
}
