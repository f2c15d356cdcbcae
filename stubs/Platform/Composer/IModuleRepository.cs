// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleRepository
    {
        IEnumerable<IModule> AllModules { get; }

        IModule Find(string stModulePath);

        IMDecl FindDecl(int nProj, string stModuleName);
    }
}
