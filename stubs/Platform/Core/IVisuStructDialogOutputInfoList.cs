// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuStructDialogOutputInfoList
    {
        void Set_dwwriteoutputflags(long lResultFlags);

        void Set_arrinfo(IVisuStructDialogOutputInfo[] infos);
    }
}
