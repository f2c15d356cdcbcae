// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject5 : ITaskConfigObject4
    {

        void AddExternalEvent(string arg0);

        void RemoveExternalEvent(string arg0);
    }
}
