// Stand-in for the platform (declared from what its callers use): the kind of a variable.
namespace PELTELOR.ElreVia.Utilities
{
    public enum EVarKind
    {
        Unknown,
        VK_INPUT,
        VK_OUTPUT,
        Input,
        Output,
        InOut,
        Property,
        TransitionRet,
        Structure,
        VAR,
        VAR_INPUT,
        VAR_OUTPUT,
        VAR_TEMP
    }
}
