// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISingleton
    {
        void InjectDependencies(PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable arg0, System.Type arg1);

        System.Collections.Generic.IEnumerable<object> GetDependencies(System.Guid plugInGuid, System.Version version);

        PELTELOR.ElreVia.Core.IDependencyResolveContext CreateDependencyResolveContext(PELTELOR.ElreVia.Core.Components.Profile profile);

        void UpdateState(bool bCertSelected);
    }
}
