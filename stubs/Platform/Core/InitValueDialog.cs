// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class InitValueDialog
    {
        public InitValueDialog()
        {
        }
        public string GetInitValue()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stVariable, string stType, string stInitValue, IMetaObjectStub invokedBy)
        {
            throw new NotImplementedException();
        }
    }
}
