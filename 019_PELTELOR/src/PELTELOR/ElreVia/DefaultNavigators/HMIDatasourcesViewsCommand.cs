using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to open the HMI data sources navigator.
	/// </summary>
	[TypeGuid("{36C3EBCA-445E-4946-8011-026E62BE9790}")]
	public class HMIDatasourcesViewsCommand : AbstractViewCommand
	{
		#region Constants

		/// <summary>
		/// Identifies the navigator factory that ExecuteBatch passes to OpenView.
		/// </summary>
		private static readonly Guid GUID_HMIDATASOURCESNAVIGATORFACTORY = new Guid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}");
		/// <summary>
		/// The batch name "view hmidatasourcesview". It must stay unique among commands.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmidatasourcesview" };

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public HMIDatasourcesViewsCommand()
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
                                // Reuses the device navigator icon resources. The manifest name
                                // must match exactly, including namespace and folder.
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
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIDatasources_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIDatasources_Name");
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
				return GUID_HMIDATASOURCESNAVIGATORFACTORY;
			}
		}


                /// <summary>
                /// Gets whether this command shall be visible in a certain situation.
                /// </summary>
                /// <param name="bContextMenu">True if this command shall be contained in the context menu of a certain object.</param>
                public override bool IsVisible(Boolean bContextMenu)
                {
                        // Shown only when the HMI perspective option is on, and never in context
                        // menus. Switching back to the standard perspective hides the command.
                        return !bContextMenu && OptionHelper.UseHmiPerspective;
                }

		#endregion
	}
}
