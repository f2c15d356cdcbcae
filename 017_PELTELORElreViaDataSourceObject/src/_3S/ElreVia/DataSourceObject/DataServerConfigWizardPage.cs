using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// The page of the data server's wizard: its name, which is all a new data server needs.
	/// </summary>
	public class DataServerConfigWizardPage : UserControl
	{
		private readonly TextBox _nameTextBox = new TextBox();

		public DataServerConfigWizardPage()
		{
			_nameTextBox.Dock = DockStyle.Top;
			Controls.Add(_nameTextBox);
		}

		public Control NameControl => _nameTextBox;
	}
}
