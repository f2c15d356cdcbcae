// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNodeDescription
    {
        Color ForeColor { get; }

        Font Font { get; }

        Rectangle Bounds { get; }

        object Value { get; }

        Color BackColor { get; }

        HorizontalAlignment Alignment { get; }
    }
}
