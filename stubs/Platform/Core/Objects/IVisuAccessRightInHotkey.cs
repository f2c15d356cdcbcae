// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisuAccessRightInHotkey
    {
        bool IsOperable { get; set; }

        string GroupName { get; set; }

        int GroupId { get; set; }
    }
}
