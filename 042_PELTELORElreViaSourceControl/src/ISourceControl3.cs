/*
 * Extends ISourceControl2 with a location picker that takes a window owner, and project creation
 * from a source-control location that returns an int.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedInterface]
    public interface ISourceControl3 : ISourceControl2
    {
        string SelectLocation(IWin32Window owner, string stHost, int nPort, string stInitialLocation);

        int CreateNewProjectFromSourceControl(string stHost, int nPort, string stLocation, string stProjectLocation, string stProjectName);
    }
}
