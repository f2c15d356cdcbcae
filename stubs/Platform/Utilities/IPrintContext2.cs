// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPrintContext2 : PELTELOR.ElreVia.Core.Printing.IPrintContext
    {
        object TypeOfPrint { get; }
    }
}
