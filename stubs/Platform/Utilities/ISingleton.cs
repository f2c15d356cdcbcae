// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISingleton
    {
        void InjectDependencies(IDependencyInjectable instance, Type type);

        IEnumerable<object> GetDependencies(Guid plugInGuid, Version version);

        IDependencyResolveContext CreateDependencyResolveContext(Profile profile);
    }
}
