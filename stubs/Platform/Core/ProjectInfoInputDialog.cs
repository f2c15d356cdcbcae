// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectInfoInputDialog
    {
        public ProjectInfoInputDialog()
        {
        }
        public object Company { get; set; }

        public object Version { get; set; }

        public object Title { get; set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stPath)
        {
            throw new NotImplementedException();
        }
    }
}
