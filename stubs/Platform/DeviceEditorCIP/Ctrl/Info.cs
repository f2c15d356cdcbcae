// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class Info
    {
        public Info()
        {
        }
        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }

        public void SetForm(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
