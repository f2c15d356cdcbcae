/*
 * Registers the device download settings page in the global options. It supplies the page's name,
 * description and icons, creates a DeviceDownloadOptionControl, and forwards Save to that control.
 * The page is hidden while OptionsHelper.DeviceDownloadNotSupported is set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[TypeGuid("{0E43BF81-E078-4C3C-8913-F0B20EAD4C0A}")]
	public class DevoceDownloadOptionEditor : IOptionEditor2
	{
		#region IOptionEditor Members

		public OptionRoot OptionRoot
		{
			get
			{
				return OptionRoot.Global;
			}
		}

		public string Name
		{
			get
			{
				return Strings.DeviceDownloadOptionEditor_Name;
			}
		}

		public string Description
		{
			get
			{
				return Strings.DeviceDownloadOptionEditor_Description;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico");
			}
		}

		public Control CreateControl()
		{
			return new DeviceDownloadOptionControl();
		}

		/// <summary>
		/// The cast requires the control created by CreateControl. The control itself fills the
		/// message and the failing control when saving fails.
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			return ((DeviceDownloadOptionControl)control).Save(ref stMessage, ref failedControl);
		}

		#endregion


		#region IOptionEditor2 Members

		public bool IsVisible()
		{
			return !OptionsHelper.DeviceDownloadNotSupported;
		}
		#endregion
	}
}
