// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class DirectoryForm
    {
        public DirectoryForm()
        {
        }
        public string DirectoryName { get; set; }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
