// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleVarArray
    {
        string VarPath { get; }

        string InstanceName { get; }

        ICollection<string> Pragmas { get; }
    }
}
