// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITemporaryFileService
    {
        string GetTempFile(string arg0);

        string GetTempFile(string arg0, string arg1);

        string GetTempFolder(string stName);
    }
}
