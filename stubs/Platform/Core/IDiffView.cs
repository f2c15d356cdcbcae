// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IDiffView : IView
    {
        void DisplayTwoProjects(ICompareProject newProject, ICompareProject baseProject, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties);

        ICompareProject CreateCompareProject(int projectHandleBase, string projectLabelBase, bool isProjectBaseFile, bool isProjectBaseXml);

        void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel);
    }
}
