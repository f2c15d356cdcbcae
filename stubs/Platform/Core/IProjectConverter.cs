// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverter
    {
        PELTELOR.ElreVia.Core.ProjectConversionResult Import(int handle, System.IO.Stream stream, string stStreamName);
    }
}
