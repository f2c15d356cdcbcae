// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariable4 : ITraceMgrVariable3
    {
        string DescriptionTextID { get; set; }

        string AttachedYAxis { get; set; }

        bool DisplayVariableName { get; set; }
    }
}
