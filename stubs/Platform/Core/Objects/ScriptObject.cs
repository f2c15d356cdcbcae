// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ScriptObject
    {
        public ScriptObject(PELTELOR.ElreVia.ScriptEngine.IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptProject> left_project, object leftObjectGuid)
        {
        }
        public object guid { get; set; }

        public object handle { get; set; }

        public PELTELOR.ElreVia.ScriptEngine.IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObject> Extender { get; set; }
    }
}
