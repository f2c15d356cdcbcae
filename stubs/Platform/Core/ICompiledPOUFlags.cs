// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompiledPOUFlags
    {
        object IsDeclOnly { get; }

        object Included { get; }
    }
}
