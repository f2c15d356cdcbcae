// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FormPDOList
    {
        public FormPDOList()
        {
        }
        public object getPDOForm()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.DeviceEditor.IEditorPage3 arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetPDOForm(int iIndex, System.Collections.ArrayList PDOItems, bool bIsSercos)
        {
            throw new System.NotImplementedException();
        }
    }
}
