// Stand-in for the platform's composer interfaces: the getter of a project's toplevel module
// instances that the module instance editor hands its sub-editors.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    public delegate IEnumerable<IModuleInstance> GetToplevelInstances();
}
