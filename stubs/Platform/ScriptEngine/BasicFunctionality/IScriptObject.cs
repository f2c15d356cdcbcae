// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IScriptObject
    {
        PELTELOR.ElreVia.ScriptEngine.IExtendedObject<IScriptProject> project { get; }

        System.Guid guid { get; }

        int handle { get; }

        string get_name(bool arg0);
    }
}
