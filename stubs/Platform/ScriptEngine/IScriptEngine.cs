// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine
{
    public interface IScriptEngine
    {
        object CreatePythonTuple(object visuName, object target);

        object CreatePythonList();
    }
}
