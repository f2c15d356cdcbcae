// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectFactoryManager
    {
        PELTELOR.ElreVia.Core.Objects.IObjectFactory GetFactory(System.Guid guidFunction);
        PELTELOR.ElreVia.Core.Objects.IObjectFactory[] GetFactories(System.Type type);
    }
}
