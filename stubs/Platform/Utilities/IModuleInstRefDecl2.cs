// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstRefDecl2 : IModuleInstRefDecl
    {
        IList<string> Modifiers { get; }
    }
}
