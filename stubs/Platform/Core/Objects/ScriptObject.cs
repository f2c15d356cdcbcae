// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ScriptObject
    {
        public ScriptObject(IExtendedObject<IScriptProject> left_project, object leftObjectGuid)
        {
        }
        public object guid { get; set; }

        public object handle { get; set; }

        public IExtendedObject<IScriptObject> Extender { get; set; }
    }
}
