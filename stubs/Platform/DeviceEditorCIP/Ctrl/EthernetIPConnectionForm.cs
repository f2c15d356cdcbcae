// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class EthernetIPConnectionForm
    {
        public EthernetIPConnectionForm()
        {
        }
        public bool IsOnline { get; set; }

        public object GetForm()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }

        public void SetForm(object itemData, PELTELOR.ElreVia.DeviceEditor.CIPTargetEditorBase editor, System.Collections.Generic.List<object> eIPconnections)
        {
            throw new System.NotImplementedException();
        }
    }
}
