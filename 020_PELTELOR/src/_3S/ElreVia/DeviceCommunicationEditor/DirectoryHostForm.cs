/*
 * Dialog that creates one subdirectory inside the host model's current folder. Each text change
 * checks the typed name and enables OK only while no error is set. OK creates the directory,
 * reports any exception through the message service, and closes the dialog whether creation
 * succeeded or not.
 */
using System;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_files.htm")]
  [AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/files.htm")]
  public partial class DirectoryHostForm : Form
  {
	/// <summary>
	/// Captured once in the constructor, so later changes to the model's folder do not move the
	/// target.
	/// </summary>
	private string _stCurrentDirectory;
	private HostFSOModel _hostModel;

	public DirectoryHostForm(HostFSOModel hostModel)
	{
	  _stCurrentDirectory = hostModel.CurrentFolder;
	  _hostModel = hostModel;

	  InitializeComponent();

	  // TextChanged has not fired yet, so OK stays disabled until a valid name is typed.
	  this._DirOK.Enabled = false;
	}

	private void OnOkButtonClick(object sender, EventArgs e)
	{
	  CreateDirectory();
	}

	private void CancelDir_Click(object sender, EventArgs e)
	{
	  Close();
	}

	private void CreateDirectory()
	{
	  try
	  {
		// The name is trimmed before combining, e.g. folder "root" and text " logs " give
		// "root\logs".
		DirectoryInfo di = new DirectoryInfo(Path.Combine(_stCurrentDirectory, _directoryNameTxt.Text.Trim()));
		di.Create();

		// Writes the captured folder back to the model after a successful create.
		_hostModel.CurrentFolder = _stCurrentDirectory;

	  }
	  catch (Exception ex)
	  {
		APEnvironment.MessageService.Error(ex.Message, "Error_CreateDirHostFailed", new object[] {});
	  }

	  Close();
	}

	private void _directoryNameTxt_TextChanged(object sender, EventArgs e)
	{
	  // Whitespace-only names and names with either slash are rejected, as a separator would point
	  // the path at another level.
	  if (string.IsNullOrEmpty(_directoryNameTxt.Text.Trim()) || _directoryNameTxt.Text.Contains("/") || _directoryNameTxt.Text.Contains("\\"))
	  {
		this._error.SetError(this._directoryNameTxt, Strings.InvalidDirectoryName);
	  }
	  else
	  {
		try
		{
		  // The FileInfo is built only so an invalid path throws, and the catch then flags the
		  // name.
		  FileInfo fi = new FileInfo(Path.Combine(_stCurrentDirectory, _directoryNameTxt.Text.Trim()));
		  this._error.SetError(this._directoryNameTxt, string.Empty);
		}
		catch
		{
		  this._error.SetError(this._directoryNameTxt, Strings.InvalidDirectoryName);
		}
	  }

	  // An empty error string is the only state that counts as valid.
	  this._DirOK.Enabled = (this._error.GetError(this._directoryNameTxt) == string.Empty);
	}

  }
}
