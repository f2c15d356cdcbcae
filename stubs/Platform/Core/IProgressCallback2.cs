// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IProgressCallback2 : IProgressCallback
    {
        void TaskProgressAbsolute(string sProgress, int i);
    }
}
