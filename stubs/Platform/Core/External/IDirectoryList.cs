// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.External
{
    public interface IDirectoryList
    {
        string DirectoriesString { get; set; }
    }
}
