// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintContext
    {
        System.Drawing.Rectangle ThisPageRect { get; set; }

        System.Drawing.Graphics Graphics { get; }

        System.Drawing.Rectangle FullPageRect { get; }
    }
}
