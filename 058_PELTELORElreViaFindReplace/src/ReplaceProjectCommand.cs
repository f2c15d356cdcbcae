/*
 * Defines the replace command whose scope is the whole primary project. Its batch form is "edit
 * replace project", and CreateBatchArguments adds the Project switch from Common. Name,
 * Description and icon are looked up from the engine's resources on every read. The command is
 * enabled only while a frame and a primary project both exist.
 */
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Drawing;

namespace PELTELOR.ElreVia.FindReplace
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_replace.htm")]
    [AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Replace.htm")]
    [TypeGuid("{0D375192-1CD8-4207-8F2A-3640F4F2D031}")]
    public class ReplaceProjectCommand : ReplaceCommand
    {
        /// <summary>
        /// The third word "project" sets this batch command apart from the active-editor one, which
        /// is "edit replace".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "edit", "replace", "project" };

        public override string[] CreateBatchArguments()
        {
            // A new array is built on each call, so callers can change it without affecting later
            // calls.
            return new[] { Common.CmdSwitch_Project };
        }

        #region ICommandListEntry implementation

        public override string ToolTipText
        {
            get
            {
                return this.Description;
            }
        }
        public override string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceProject_Description");
            }
        }
        public override string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceProject_Name");
            }
        }
        public override bool Enabled
        {
            get
            {
                // The && short-circuits, so Projects is not queried when there is no frame. With a
                // frame but no open primary project, the result is false.
                return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get
            {
                // The icon is looked up by its embedded resource name relative to this command's
                // type.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceProjectSmall.ico");
            }
        }

        #endregion

        #region IExtensionCommand implementation

        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion
    }
}
