/*
 * Exposes a parameterless command that calls MakeSpacing with
 * VisualCommandType.RemoveVerticalSpacing on the visual editor open within the compound element
 * list. Enablement comes from VisualCommandTypeEnabledHelper, asked about the same value, so the
 * state and the action refer to one operation. ExecuteBatch rejects null or any argument, fetches
 * the editor from VisualCommandHelper, and does nothing when none is open. The name and
 * description are looked up by key in the Strings resources, and the icon is loaded through the
 * engine's resource manager.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion


namespace PELTELOR.ElreVia.VisualEditor
{
    #region VisualRemoveVerticalSpacing

    [TypeGuid("{9CFBB0FF-E581-455C-99DB-60B82EEAE22B}")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_RemoveVerticalSpacing.htm")]
    public class VisualRemoveVerticalSpacing : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Empty, matching ExecuteBatch's requirement of zero arguments, so a recorded call replays
        /// cleanly.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return this.Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The context-menu flag goes unchanged to the shared helper, so this command's
            // visibility matches the other visual editor commands.
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return _resourceMgr.GetString("VisualRemoveVerticalSpacing_Description"); }
        }

        public string Name
        {
            get { return _resourceMgr.GetString("VisualRemoveVerticalSpacing_Name"); }
        }

        public bool Enabled
        {
            // Must be kept in sync with the VisualCommandType passed to MakeSpacing in
            // ExecuteBatch.
            get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.RemoveVerticalSpacing); }
        }

        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        #endregion

        #region ICommand Members

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }
            // Any argument fails; two arguments, for instance, report 2 against 0.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Null when no visual editor is open within the compound element list; the call is
            // then skipped.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            if (null != visualEditor)
            {
                visualEditor.MakeSpacing(VisualCommandType.RemoveVerticalSpacing);
            }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// No UI state needs setting up when the command is added.
        /// </summary>
        public void AddedToUI()
        {
        }

        #endregion

        #region IStandardCommand Members

        public Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.RemoveVerticalSpacing.ico");
            }
        }

        #endregion

        #region ICommand Members

        public void RemovedFromUI()
        {
        }

        #endregion

        #region ICommand Members

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        #endregion

        #region IHasBatchCommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "removeverticalspacing" };

        #endregion
    }

    #endregion
}
