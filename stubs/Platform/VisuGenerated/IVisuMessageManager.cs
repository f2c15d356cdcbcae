// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuMessageManager
    {
        void Initialize(int nProjectHandle, Guid empty);

        void AddError(string stErrorMessage, int arg1);
    }
}
