// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IEngineProvider
    {
        IEngine3 Value { get; }
    }
}
