// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface IToplevelInfoW
    {
        void SetTaskName(EStandardTask task, string stName);

        void SetHomeLocation(string stPath);
    }
}
