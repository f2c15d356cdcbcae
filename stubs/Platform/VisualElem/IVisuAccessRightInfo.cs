// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisuAccessRightInfo
    {
        VisuAccessRightType AccessRight { get; set; }

        string GroupName { get; set; }

        int GroupId { get; set; }
    }
}
