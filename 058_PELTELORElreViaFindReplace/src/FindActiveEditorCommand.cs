/*
 * Defines the find command that is limited to the active editor. It supplies its batch name, an
 * empty default argument list and texts and an icon from resources. Execution is inherited from
 * FindCommand, which picks the active-editor filter when it gets no arguments.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{6E684418-BFB4-4ff0-AB89-385AA724BB03}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_find.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/find_command.htm")]
	public class FindActiveEditorCommand : FindCommand
	{
		#region ICommand implementation

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "find" };

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		
		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public override bool Enabled
		{
			get
			{
				// Enabled only while a frame exists and an editor view is in front; the
				// null-conditional gives false when there is no frame.
				return APEnvironment.Engine.Frame?.EditorViewInFront != null;
			}
		}

		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Caption");
			}
		}

		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Description");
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
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico");
			}
		}

		#endregion
	}
}
