// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The values of the parameters of a task, in order.</summary>
    public interface IParamInstanceList : IList<IParamInstance>
    {
        IParamInstance AddNewParameter();

        IParamInstance FindParameter(string stName);

        IParamInstanceList ShallowCopy();
    }
}
