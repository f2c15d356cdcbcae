// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AddEventDialog
    {
        public AddEventDialog(object sysevent, System.Windows.Forms.UserControl configWindow)
        {
        }
        public bool AddToApplication { get; set; }

        public PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory Factory { get; set; }

        public string FunctionName { get; set; }

        public object SelectedEvent { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.UserControl configWindow)
        {
            throw new System.NotImplementedException();
        }
    }
}
