// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPrintContext2 : IPrintContext
    {
        object TypeOfPrint { get; }
    }
}
