// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleProxyDecl2 : IModuleProxyDecl
    {
        string Id { get; }

        IDictionary<string, IInstanceAccess> mirrorVariables { get; }
    }
}
