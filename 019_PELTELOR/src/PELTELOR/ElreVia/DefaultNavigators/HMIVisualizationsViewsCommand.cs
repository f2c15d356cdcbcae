using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to open a <see cref="VisualizationsNavigator"/>.
	/// </summary>
	[TypeGuid("{321F5799-B306-4556-B7B7-DCA9429A0436}")]
	public class HMIVisualizationsViewsCommand : AbstractViewCommand
	{
		#region Constants

		/// <summary>
		/// Identifies the navigator factory that ExecuteBatch passes to OpenView.
		/// </summary>
		private static readonly Guid GUID_HMIVISUALIZATIONSNAVIGATORFACTORY = new Guid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}");
		/// <summary>
		/// The batch name "view hmivisualizationsview". It must stay unique among commands.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmivisualizationsview" };

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public HMIVisualizationsViewsCommand()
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
                                // Shares the HMI icon with the other HMI commands, so they all
                                // look the same in menus.
                                return HMICommon.ICON_HMI_LARGE;
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Description"/>.
		/// </summary>
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIVisualizations_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIVisualizations_Name");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.SmallIcon"/>.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
                                return HMICommon.ICON_HMI_SMALL;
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
				return GUID_HMIVISUALIZATIONSNAVIGATORFACTORY;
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
