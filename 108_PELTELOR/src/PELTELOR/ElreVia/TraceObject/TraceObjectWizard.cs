using System.Windows.Forms;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The page of the add-object wizard for a trace: the name of the new trace.
    /// </summary>
    public class TraceObjectWizard : UserControl
    {
        private readonly TextBox _tbName = new TextBox();

        public TraceObjectWizard()
        {
            _tbName.Dock = DockStyle.Top;
            Controls.Add(_tbName);
        }

        public Control NameControl
        {
            get { return _tbName; }
        }
    }
}
