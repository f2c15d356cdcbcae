// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities3 : ITaskConfigUtilities2
    {
        void RemovePou(string stPou, bool bRemoveEmptyTask);

        void Initialize2(int nProjectHandle, Guid gdApplication);
    }
}
