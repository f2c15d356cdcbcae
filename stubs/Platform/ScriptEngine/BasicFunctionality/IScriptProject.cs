// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IScriptProject : PELTELOR.ElreVia.Core.Objects.IScriptTreeObject
    {
        string path { get; }
        int handle { get; }
    }
}
