// Stand-in for the platform (declared from what its callers use): an object of a script's project
// compare, on one side or both, and how it differs.
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IScriptComparedObject
    {
        IExtendedObject<IScriptObject> left_object { get; }

        IExtendedObject<IScriptObject> right_object { get; }

        ObjectDifferences differences { get; }
    }
}
