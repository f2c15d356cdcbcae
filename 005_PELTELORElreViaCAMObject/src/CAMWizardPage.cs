using System.Windows.Forms;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>
    /// The page of the add-object wizard for a cam: the name of the new cam.
    /// </summary>
    internal class CAMWizardPage : UserControl
    {
        readonly TextBox _nameTextBox = new TextBox { Dock = DockStyle.Top };

        public CAMWizardPage()
        {
            Controls.Add(_nameTextBox);
            Controls.Add(new Label { Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamObjectName"), Dock = DockStyle.Top });
        }

        public Control NameControl
        {
            get { return _nameTextBox; }
        }
    }
}
