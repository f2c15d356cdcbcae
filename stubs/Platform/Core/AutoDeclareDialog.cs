// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class AutoDeclareDialog
    {
        public AutoDeclareDialog()
        {
        }
        public bool ApplyOnOkButton { get; set; }

        public string Text { get; set; }

        public DialogResult ShowDialog(object frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(object autoDeclare)
        {
            throw new NotImplementedException();
        }
    }
}
