// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class FormPDOList
    {
        public FormPDOList()
        {
        }
        public object getPDOForm()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(IEditorPage3 arg0)
        {
            throw new NotImplementedException();
        }

        public void SetPDOForm(int iIndex, ArrayList PDOItems, bool bIsSercos)
        {
            throw new NotImplementedException();
        }
    }
}
