using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class ModuleIDNSelect
    {
        public void GetFormData(object[] fItem)
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(IEditorPage arg0)
        {
            throw new NotImplementedException();
        }

        public void SetFormData(object fItem, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void LoadObjectDirectory(IConnector arg0, bool arg1, int arg2)
        {
            throw new NotImplementedException();
        }

        public int GetNumberSelected()
        {
            throw new NotImplementedException();
        }
    }
}
