// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public enum VarDeclarationScope
    {
        Persistent,
        VarConfig,
        Global,
        ScopeNone,
        ScopeInput,
        ScopeInOut,
        ScopeOutput,
        ScopeGlobal,
        ScopeLocal,
        ScopeTemp,
        ScopeStatic,
        ScopeRetain,
        InOut,
        Input,
        Output,
        Local,
        External,
        Access,
        Auto,
        None
    }
}
