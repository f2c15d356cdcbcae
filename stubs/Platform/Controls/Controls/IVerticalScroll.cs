// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IVerticalScroll
    {
        int Value { get; set; }

        bool Visible { get; }
    }
}
