// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface INetVarTargetSettings
    {
        int ProtocolCount { get; }

        int GetPackageSize(string stProtocol);

        string GetLibraryDisplayName(string stProtocol);
    }
}
