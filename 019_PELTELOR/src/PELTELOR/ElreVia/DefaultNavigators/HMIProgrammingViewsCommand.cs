using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to open a <see cref="ProgramNavigator"/>.
	/// </summary>
	[TypeGuid("{A37956B2-67C2-44FA-82B9-C062CDDB36DB}")]
	public class HMIProgrammingViewsCommand : AbstractViewCommand
	{
		#region Constants

		/// <summary>
		/// Identifies the navigator factory that ExecuteBatch passes to OpenView.
		/// </summary>
		private static readonly Guid GUID_HMIPROGRAMMINGNAVIGATORFACTORY = new Guid("{348B44DE-D995-4E78-83E0-1ADF258144A2}");
		/// <summary>
		/// The batch name "view hmiprogrammingview". It must stay unique among commands.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmiprogrammingview" };

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public HMIProgrammingViewsCommand()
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
                                // Reuses the application icon resources. The manifest name must
                                // match exactly, including namespace and folder.
                                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.ApplicationLarge.ico");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Description"/>.
		/// </summary>
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIProgramming_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIProgramming_Name");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.SmallIcon"/>.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
                                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.ApplicationSmall.ico");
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
				return GUID_HMIPROGRAMMINGNAVIGATORFACTORY;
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
