// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities2 : ITaskConfigUtilities
    {
        void AddTask(string arg0, string arg1, string arg2, int arg3, bool arg4, bool arg5);
    }
}
