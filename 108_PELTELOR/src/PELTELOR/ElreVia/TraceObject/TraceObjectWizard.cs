using System.Windows.Forms;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The page of the add-object wizard for a trace: the name of the new trace.
    /// </summary>
    public class TraceObjectWizard : UserControl
    {
        private readonly Label _lblName = new Label();
        private readonly TextBox _tbName = new TextBox();

        public TraceObjectWizard()
        {
            _lblName.Text = "Name:";
            _lblName.SetBounds(8, 8, 80, 20);
            _tbName.SetBounds(96, 6, 240, 20);
            Size = new System.Drawing.Size(344, 34);
            Controls.Add(_lblName);
            Controls.Add(_tbName);
        }

        public Control NameControl
        {
            get { return _tbName; }
        }
    }
}
