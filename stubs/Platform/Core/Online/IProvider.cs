// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IProvider
    {
        System.IO.Stream GetFileStream(System.Guid deviceObject, System.Guid application, string name, object tag);
    }
}
