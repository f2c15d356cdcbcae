/*
 * Opens the POUs navigator through the inherited AbstractViewCommand flow: the batch command "view
 * pous" accepts no arguments, fails when no UI frame exists, and passes FactoryGuid to the frame's
 * OpenView, activating the view it returns. Only the factory GUID, batch path, POU icons and
 * localized texts are defined here; visibility, enablement and category are inherited.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to open a <see cref="PousNavigator"/>.
	/// </summary>
	[TypeGuid("{92D4EBF6-B699-42ee-AC5E-3C533024EB69}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_pous.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.defaultNavigators.View.chm::/POUs_View.htm")]
	public class ViewPOUsCommand : AbstractViewCommand
	{
		#region Constants

		/// <summary>
		/// Factory GUID passed to OpenView by the inherited ExecuteBatch; changing it opens a
		/// different navigator.
		/// </summary>
		private static readonly Guid GUID_POUSNAVIGATORFACTORY = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

		/// <summary>
		/// Batch path "view pous"; the base class also puts it into its batch exceptions.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "pous" };

		#endregion

		#region ViewPOUsCommand implementation

		/// <summary>
		/// Constructor.
		/// </summary>
		public ViewPOUsCommand()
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
				// Resource names are full embedded names resolved relative to this command's
				// runtime type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.POUsLarge.ico");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Description"/>.
		/// </summary>
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUs_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public override string Name
		{
			get
			{
				// Also used as the tooltip via the inherited ToolTipText.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUs_Name");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.SmallIcon"/>.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.POUsSmall.ico");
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
				return GUID_POUSNAVIGATORFACTORY;
			}
		}

		#endregion
	}
}
