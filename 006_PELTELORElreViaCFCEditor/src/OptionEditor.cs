/*
 * Registers the CFC page in the options dialog. It supplies the name, description and icon,
 * creates an OptionControl, and on Save hands off to that control's Save.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{81F76C90-BDAD-4f44-A345-2C4EB9A3AA68}")]
	public class OptionEditor
		:
			IOptionEditor
	{
		public OptionRoot OptionRoot
		{
			get { return OptionRoot.CFC; }
		}
		public string Name
		{
			get { 
				return Strings.OptionEditor_Name; 
			}
		}
		public string Description
		{
			get {
				return Strings.OptionEditor_Description; 
			}
		}
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCSmall.ico"); }
		}
		public Icon LargeIcon
		{
			// The small icon is reused for the large one.
			get { return SmallIcon; }
		}

		public Control CreateControl()
		{
			return new OptionControl();
		}

		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			((OptionControl)control).Save();

			// Always reports success and leaves the message and failed control unchanged.
			return true;
		}
	}
}
