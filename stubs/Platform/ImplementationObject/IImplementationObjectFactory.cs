// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory
    {
        string Name { get; }

        PELTELOR.ElreVia.ImplementationObject.AWLGUIDSTRING TypeGuidString { get; }

        PELTELOR.ElreVia.ImplementationObject.IImplementationObject Create();
    }
}
