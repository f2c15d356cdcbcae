// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class FindLibraryDialog2
    {
        public FindLibraryDialog2()
        {
        }
        public string SelectedLibrary { get; set; }

        public string[] LibraryFilter { get; set; }

        public DialogResult ShowDialog(Form arg0)
        {
            throw new NotImplementedException();
        }
    }
}
