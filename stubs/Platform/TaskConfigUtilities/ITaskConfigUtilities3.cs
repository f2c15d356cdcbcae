// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities3 : ITaskConfigUtilities2
    {
        void RemovePou(string pOU_TO_CALL_IN_TASK, bool arg1);

        void Initialize2(int nProjectHandle, object parentObjectGuid);
    }
}
