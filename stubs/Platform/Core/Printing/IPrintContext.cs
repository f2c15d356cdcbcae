// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintContext
    {
        Rectangle ThisPageRect { get; set; }

        Graphics Graphics { get; }

        Rectangle FullPageRect { get; }
    }
}
