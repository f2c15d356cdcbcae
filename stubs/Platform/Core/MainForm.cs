// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class MainForm
    {
        public static object AC3xxViewFactory { get; set; }

        public MainForm()
        {
        }
        public event EventHandler<FormClosingEventArgs> FormClosing;

        public object splitContainer1 { get; set; }

        public string Text { get; set; }

        public void Close()
        {
            throw new NotImplementedException();
        }

        public IView OpenView(object aC3xxViewFactory, string arg1)
        {
            throw new NotImplementedException();
        }
    }
}
