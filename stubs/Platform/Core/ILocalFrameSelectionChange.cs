// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILocalFrameSelectionChange
    {
        int SelectedIndex { get; }

        System.Guid FrameElement { get; }
    }
}
