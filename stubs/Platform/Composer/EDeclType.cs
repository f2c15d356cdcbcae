// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public enum EDeclType
    {
        FunctionBlock,
        Interface,
        Action,
        Method,
        Unknown,
        Struct,
        Program,
        DECLTYPE_FUNCTIONBLOCK,
        Structure,
        FB,
        Fb,
        DECLTYPE_INTERFACE,
        DECLTYPE_FUNCTION_BLOCK
    }
}
