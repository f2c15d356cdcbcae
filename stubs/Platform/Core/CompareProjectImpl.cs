// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CompareProjectImpl
    {
        public CompareProjectImpl(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
        {
        }
    }
}
