// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisuAccessRightHotkeyInfo
    {
        bool IsOperable { get; set; }

        string GroupName { get; set; }

        int GroupId { get; set; }
    }
}
