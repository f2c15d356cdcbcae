// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory2 : IImplementationObjectFactory
    {
        bool IsAvailable { get; }
    }
}
