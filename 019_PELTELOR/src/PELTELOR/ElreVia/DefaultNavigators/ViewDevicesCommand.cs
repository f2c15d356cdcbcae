/*
 * Opens the devices navigator through the inherited AbstractViewCommand flow: the batch command
 * "view devices" takes no arguments, needs the UI frame, and passes FactoryGuid to the frame's
 * OpenView, activating the returned view when there is one. This class only supplies the factory
 * GUID, batch path, icons and localized texts; visibility (never in context menus), enablement and
 * category come from the base class.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to open a <see cref="DevicesNavigator"/>.
	/// </summary>
	[TypeGuid("{954125EC-3A22-4054-84FB-10609B9F1F5C}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_devices.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.defaultNavigators.View.chm::/Devices_View.htm")]
	public class ViewDevicesCommand : AbstractViewCommand
	{
		#region Constants

		/// <summary>
		/// Handed to OpenView by the inherited ExecuteBatch to choose which view factory creates
		/// the navigator.
		/// </summary>
		private static readonly Guid GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");	
		/// <summary>
		/// Batch path, also placed into the base class's batch exceptions.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "devices" };

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ViewDevicesCommand()
		{	
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// Overrides <see cref="ICommand.LargeIcon"/>.
		/// </summary>
		public override Icon LargeIcon
		{
			get
			{
				// Icons are looked up by full embedded resource name, keyed by this command's
				// runtime type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesLarge.ico");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Description"/>.
		/// </summary>
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Device_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public override string Name
		{
			get
			{
				// Also serves as the tooltip through the inherited ToolTipText.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Device_Name");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.SmallIcon"/>.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesSmall.ico");
			}
		}

		/// <summary>
		/// Overrides <see cref="AbstractViewCommand.BatchCommand"/>.
		/// </summary>
		public override string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		#region AbstractViewCommand overrides

		protected override Guid FactoryGuid
		{
			get
			{
				return GUID_DEVICENAVIGATORFACTORY;
			}
		}

		#endregion
	}
}
