// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities
    {
        void Initialize(int nProjectHandle, Guid gdObjectAppChild);

        void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways);
    }
}
