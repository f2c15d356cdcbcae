// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ISuppressStandardControlHandling2 : ISuppressStandardControlHandling
    {
        bool HandleContextMenuKeysByView { get; }
    }
}
