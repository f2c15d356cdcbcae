// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInCache
    {
        public PlugInInformation GetPlugInInformation(PlugInName name)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Version> GetPlugInVersionsFast(Guid pluginGuid)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Guid> GetTypesFast(string fullName, NewestVersionConstraint arg1)
        {
            throw new NotImplementedException();
        }
        public Guid[] GetTypes(string fullName, object arg1)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Guid> GetPlugInsFast()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Guid> GetTypesFast(string fullName)
        {
            throw new NotImplementedException();
        }

        public TypeInformation GetTypeInformation(Guid aUTHORING_GUID, NewestVersionConstraint arg1)
        {
            throw new NotImplementedException();
        }

        public Guid[] GetTypes()
        {
            throw new NotImplementedException();
        }

        public Guid[] GetPlugIns()
        {
            throw new NotImplementedException();
        }

        public Guid[] GetTypesFast()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Version> GetPlugInVersions(Guid plugInGuid)
        {
            throw new NotImplementedException();
        }
    }
}
