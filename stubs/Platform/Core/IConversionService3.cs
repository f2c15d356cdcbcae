// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService3 : IConversionService2
    {
    }
}
