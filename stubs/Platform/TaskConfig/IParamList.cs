// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IParamList : IEnumerable<IParameterBase>
    {
        IParameterBase FindParameter(string stName);
    }
}
