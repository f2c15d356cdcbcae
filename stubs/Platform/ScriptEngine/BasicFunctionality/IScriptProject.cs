// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IScriptProject
    {
        string path { get; }
        object handle { get; }
    }
}
