// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IIcon
    {
        void Save(PELTELOR.ElreVia.Utilities.AuthFileStream fileStream);
        System.IntPtr Handle { get; }
    }
}
