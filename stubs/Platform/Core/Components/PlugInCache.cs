// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInCache
    {
        public PELTELOR.ElreVia.Core.Components.PlugInInformation GetPlugInInformation(PELTELOR.ElreVia.Core.Components.PlugInName name)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Version> GetPlugInVersionsFast(System.Guid pluginGuid)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Guid> GetTypesFast(string fullName, PELTELOR.ElreVia.Core.Components.NewestVersionConstraint arg1)
        {
            throw new System.NotImplementedException();
        }
        public System.Guid[] GetTypes(string fullName, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Guid> GetPlugInsFast()
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Guid> GetTypesFast(string fullName)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Components.TypeInformation GetTypeInformation(System.Guid aUTHORING_GUID, PELTELOR.ElreVia.Core.Components.NewestVersionConstraint arg1)
        {
            throw new System.NotImplementedException();
        }

        public System.Guid[] GetTypes()
        {
            throw new System.NotImplementedException();
        }

        public System.Guid[] GetPlugIns()
        {
            throw new System.NotImplementedException();
        }

        public System.Guid[] GetTypesFast()
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Version> GetPlugInVersions(System.Guid plugInGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
