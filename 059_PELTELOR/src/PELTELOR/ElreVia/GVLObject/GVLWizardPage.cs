using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Wizard page of the variable list factories: the name of the new list.
	/// </summary>
	public class GVLWizardPage : UserControl, IValidateableControl
	{
		private readonly Label _nameLabel = new Label();
		private readonly TextBox _nameTextBox = new TextBox();

		public GVLWizardPage()
		{
			_nameLabel.Text = "Name:";
			_nameLabel.SetBounds(8, 8, 80, 20);
			_nameTextBox.SetBounds(96, 6, 240, 20);
			Size = new System.Drawing.Size(344, 34);
			Controls.Add(_nameLabel);
			Controls.Add(_nameTextBox);
		}

		/// <summary>The text box of the list's name.</summary>
		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			if (!Common.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}
			return true;
		}
	}
}
