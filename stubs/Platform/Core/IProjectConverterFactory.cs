// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverterFactory
    {
        string FileFilter { get; }

        ProjectType ProjectType { get; }
    }
}
