// Stand-in for the platform (declared from what its callers use). The Scope* names are the same
// scopes under the names other callers use.
namespace PELTELOR.ElreVia.VarDeclObject
{
    public enum VarDeclarationScope
    {
        None,
        Local,
        Input,
        Output,
        InOut,
        Global,
        External,
        Access,
        Auto,
        ScopeTemp,
        ScopeStatic,
        ScopeRetain,
        Persistent,
        VarConfig,
        ScopeNone = None,
        ScopeLocal = Local,
        ScopeInput = Input,
        ScopeOutput = Output,
        ScopeInOut = InOut,
        ScopeGlobal = Global
    }
}
