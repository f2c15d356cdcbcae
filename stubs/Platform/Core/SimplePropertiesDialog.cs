// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SimplePropertiesDialog
    {
        public SimplePropertiesDialog()
        {
        }
        public string Namespace { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.LibManEditor.ILibManEditor4 arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(object title, object version, object company, object arg3)
        {
            throw new System.NotImplementedException();
        }
    }
}
