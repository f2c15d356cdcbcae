/*
 * Defines the replace command that works on the editor currently in front. Its batch form is "edit
 * replace" with no arguments, which sets it apart from the project-wide replace. Name, Description
 * and icon are fetched from the engine's resources each time they are read. Enabled is
 * re-evaluated on every read from the current frame.
 */
namespace PELTELOR.ElreVia.FindReplace
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_replace.htm")]
    [AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Replace.htm")]
    [TypeGuid("{1B03871F-4700-48c4-904F-ADCAA4A5BC6D}")]
    public class ReplaceActiveEditorCommand : ReplaceCommand
    {
        #region IBatchCommand implementation

        private static readonly string[] BATCH_COMMAND = new string[] { "edit", "replace" };
        private static readonly string[] BATCH_ARGS = new string[] { };

        /// <summary>
        /// Returns a new empty array on each call, so the batch form carries no switches.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            return new string[] {};
        }

        #endregion

        #region ICommandListEntry implementation

        public override string ToolTipText
        {
            get
            {
                // The tooltip shows the same localized text as Description.
                return this.Description;
            }
        }

        public override string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Description");
            }
        }
        public override string Name
        {
            get
            {
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ReplaceView_Caption");
            }
        }
        public override bool Enabled
        {
            get
            {
                // If Frame is null, the null-conditional yields null, and null != null is false,
                // so the command is disabled rather than throwing.
                return APEnvironment.Engine.Frame?.EditorViewInFront != null;
            }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceSmall.ico");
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
