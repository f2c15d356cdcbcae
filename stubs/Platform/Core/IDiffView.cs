// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDiffView
    {
        System.Windows.Forms.Control Control { get; }

        void DisplayTwoProjects(PELTELOR.ElreVia.Core.ICompareProject newProject, PELTELOR.ElreVia.Core.ICompareProject baseProject, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties);

        PELTELOR.ElreVia.Core.ICompareProject CreateCompareProject(int projectHandleBase, string projectLabelBase, bool isProjectBaseFile, bool isProjectBaseXml);

        void DisplayTwoObjects(int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel);
    }
}
