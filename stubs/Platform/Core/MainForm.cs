// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MainForm
    {
        public static object AC3xxViewFactory { get; set; }

        public MainForm()
        {
        }
        public event System.EventHandler<System.Windows.Forms.FormClosingEventArgs> FormClosing;

        public object splitContainer1 { get; set; }

        public string Text { get; set; }

        public void Close()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Views.IView OpenView(object aC3xxViewFactory, string arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
