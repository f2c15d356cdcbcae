// Stand-in for the platform (declared from what its callers use): what a call gets for a variable
// that a refactoring adds to the called POU.
namespace PELTELOR.ElreVia.Refactoring
{
    public enum AddCallParameterMode
    {
        /// <summary>The placeholder, to be filled in by the user.</summary>
        ST_REFACTOR,
        /// <summary>The default value that the operation names.</summary>
        DefaultValue
    }
}
