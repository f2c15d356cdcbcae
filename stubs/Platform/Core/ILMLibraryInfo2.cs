// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILMLibraryInfo2 : ILMLibraryInfo
    {
        object QualifiedOnlyLocal { get; set; }
    }
}
