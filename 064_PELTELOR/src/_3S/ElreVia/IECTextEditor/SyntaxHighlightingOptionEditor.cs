namespace PELTELOR.ElreVia.IECTextEditor
{
	using System.Windows.Forms;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Implementation of the <see cref="IOptionEditor"/> interface for IECTextEditor.plugin.
	/// It is the editor for the syntax highlighting options of the IEC text editor.
	/// </summary>
	[TypeGuid("{F4497D23-DEBC-4349-AD5E-472447304611}")]
	public class SyntaxHighlightingOptionEditor : IOptionEditor
	{
		#region IOptionEditor Members

		/// <summary>
		/// Gets the option object that should be shown in the <b>Options</b> dialog box.
		/// </summary>
		public OptionRoot OptionRoot
		{
			// Both editors return the same root, so their pages appear under the same branch of
			// the dialog.
			get { return OptionRoot.ElreVia; }
		}

		/// <summary>
		/// Gets the large icon that should be shown in the options dialog box.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets the description that is needed to describe the options.
		/// </summary>
		public string Description
		{
			get 
			{
				// The key must exist in the Strings resources, or no description text is returned.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SyntaxHighlightingOptionEditor_Description");
			}
		}

		/// <summary>
		/// Gets the name that should be shown in the <b>Options</b> dialog box.
		/// </summary>
		public string Name
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SyntaxHighlightingOptionEditor_Name");
			}
		}

		/// <summary>
		/// Create a new control to manage the syntax highlighting options
		/// </summary>
		/// <returns>New SyntaxHighlightingOptionControl instance</returns>
		public Control CreateControl()
		{
			// Each call gives a fresh control, so no state carries over between openings of the
			// dialog.
			return new SyntaxHighlightingOptionControl();
		}

		/// <summary>
		/// Gets the small icon that should be shown in the options dialog box.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// The icon is found by its full embedded resource name, relative to this type's
				// assembly; a wrong name gives no icon.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.IECTextEditor.Resources.SyntaxHighlighting.ico");
			}
		}

		/// <summary>
		/// Save all options made by the option editor.
		/// </summary>
		/// <param name="control">The control that managed the options</param>
		/// <param name="stMessage">Ref string: message if save not possible</param>
		/// <param name="failedControl">Ref Control: control that failed</param>
		/// <returns>always true</returns>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// Nothing is stored here, so saving never fails and stMessage and failedControl are
			// left untouched. Any change the control needs to keep must be applied by the control
			// itself.
			return true;
		}

		#endregion
	}
}
