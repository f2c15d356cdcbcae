/*
 * Defines the find command scoped to the whole project. Its only default batch argument is
 * "Project", which FindCommand.ExecuteBatch maps to the project filter. It is enabled only when a
 * frame and a primary project exist, and its texts and icon come from resources.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{BB8CC53C-9F28-46EA-A8DF-0DB140C2B325}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_find.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/find_command.htm")]
	public class FindProjectCommand : FindCommand
	{

		#region ICommand implementation

		/// <summary>
		/// The third token separates this command from the active-editor variant's "edit find".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "find", "project" };
		
		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string[] CreateBatchArguments()
		{
			// ExecuteBatch maps this value to Common.Filter_Project; any other value falls back to
			// the active editor.
			return new string[] { "Project" };
		}
		
		public override bool Enabled
		{
			get
			{
				// A frame is required as well, because execution opens a view in it.
				return APEnvironment.Engine.Frame != null
					&& APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindProject_Name");
			}
		}

		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindProject_Description");
			}
		}

		public override string ToolTipText
		{
			get
			{
				// The tooltip reuses the description text.
				return this.Description;
			}
		}

		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindProjectSmall.ico");
			}
		}

		#endregion
	}
}
