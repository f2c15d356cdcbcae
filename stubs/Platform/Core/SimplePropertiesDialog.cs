// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.Core
{
    public class SimplePropertiesDialog
    {
        public SimplePropertiesDialog()
        {
        }
        public string Namespace { get; set; }

        public DialogResult ShowDialog(ILibManEditor4 arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(object title, object version, object company, object arg3)
        {
            throw new NotImplementedException();
        }
    }
}
