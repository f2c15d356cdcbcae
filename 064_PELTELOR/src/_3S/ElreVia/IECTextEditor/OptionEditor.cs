namespace PELTELOR.ElreVia.IECTextEditor
{
	using System.Windows.Forms;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Implementation of the <see cref="IOptionEditor"/> interface for IECTextEditor.plugin.
	/// It is the editor to edit the options for the IEC text editor.
	/// </summary>
	[TypeGuid("{211EC2BB-7F59-40d1-929D-69586118E71B}")]
	public class OptionEditor : IOptionEditor
	{
		#region IOptionEditor Members

		/// <summary>
		/// Gets the option object that should be shown in the <b>Options</b> dialog box.
		/// </summary>
		public OptionRoot OptionRoot
		{
			get { return OptionRoot.ElreVia; }
		}

		/// <summary>
		/// Gets the large icon that should be shown in the options dialog box.
		/// </summary>
		public Icon LargeIcon
		{
			// No separate large icon exists, so the small icon is reused; each read loads it again
			// through the resource manager.
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets the description that is needed to describe the options.
		/// </summary>
		public string Description
		{
			get
			{
				// The text is looked up by key in the Strings resources, so renaming the key means
				// changing the resource entry too.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Description");
			}
		}

		/// <summary>
		/// Gets the name that should be shown in the <b>Options</b> dialog box.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Name");
			}
		}

		/// <summary>
		/// Create a new control to manage the IEC text editor options
		/// </summary>
		/// <returns>New OptionControl instance</returns>
		public Control CreateControl()
		{
			return new OptionControl();
		}

		/// <summary>
		/// Gets the small icon that should be shown in the options dialog box.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// The resource name must match the embedded icon's full manifest name, including
				// the namespace and folder prefix, or no icon is found.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.IECTextEditor.Resources.TextEditor.ico");
			}
		}

		/// <summary>
		/// Save all options made by the option editor.
		/// </summary>
		/// <param name="control">The control that managed the options (OptionControl)</param>
		/// <param name="stMessage">Ref string: message if save not possible</param>
		/// <param name="failedControl">Ref Control: control that failed</param>
		/// <returns>false if save fails</returns>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// The cast assumes the control was made by CreateControl of this editor; any other
			// control type throws InvalidCastException. Success, the message and the failed
			// control all come from OptionControl.Save.
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}

		#endregion
	}
}
