// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IScriptObject
    {
        object project { get; }

        string guid { get; }

        int handle { get; }

        string get_name(bool arg0);
    }
}
