// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IParamInstanceList : IEnumerable<IParamInstance>
    {
        IParamInstance AddNewParameter();

        IParamInstance FindParameter(string stName);

        void Remove(IParamInstance instance);

        IParamInstanceList ShallowCopy();
    }
}
