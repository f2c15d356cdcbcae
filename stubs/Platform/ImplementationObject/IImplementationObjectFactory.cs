// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory
    {
        string Name { get; }

        AWLGUIDSTRING TypeGuidString { get; }

        IImplementationObject Create();
    }
}
