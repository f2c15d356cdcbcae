// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ModuleIDNSelect
    {
        public void GetFormData(object[] fItem)
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.DeviceEditor.IEditorPage arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetFormData(object fItem, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void LoadObjectDirectory(PELTELOR.ElreVia.DeviceObject.IConnector arg0, bool arg1, int arg2)
        {
            throw new System.NotImplementedException();
        }

        public int GetNumberSelected()
        {
            throw new System.NotImplementedException();
        }
    }
}
