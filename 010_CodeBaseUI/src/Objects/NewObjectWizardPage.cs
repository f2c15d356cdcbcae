/*
 * User control holding a name label and a text box; ObjectNameControl exposes that text box as a
 * plain Control.
 */
namespace CodeBaseUI.Objects
{
    using System.Windows.Forms;

    public partial class NewObjectWizardPage : UserControl
    {
        public NewObjectWizardPage()
        {
            this.InitializeComponent();
        }

        public Control ObjectNameControl
        {
            get { return this.objectNameText; }
        }

    }
}
