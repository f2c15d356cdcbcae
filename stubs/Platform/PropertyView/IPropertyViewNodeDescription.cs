// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNodeDescription
    {
        System.Drawing.Color ForeColor { get; }

        System.Drawing.Font Font { get; }

        System.Drawing.Rectangle Bounds { get; }

        object Value { get; }

        System.Drawing.Color BackColor { get; }

        System.Windows.Forms.HorizontalAlignment Alignment { get; }
    }
}
