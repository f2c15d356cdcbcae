// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILMLibraryInfo4 : ILMLibraryInfo3
    {
        object Optional { get; set; }
    }
}
