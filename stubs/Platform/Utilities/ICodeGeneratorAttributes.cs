// Stand-in for the platform (declared from what its callers use): what a code generator notes at
// an expression of the parse tree. An access mode other than none overrides the expression's own
// when the code adapter visits it again.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICodeGeneratorAttributes
    {
        AccessModeFlags OverwriteAM { get; }
    }
}
