/*
 * Exposes a parameterless command that calls MakeSpacing with
 * VisualCommandType.IncreaseHorizontalSpacing on the visual editor open within the compound
 * element list. VisualCommandTypeEnabledHelper is asked with the same value whether the command is
 * enabled, so the state and the action agree. ExecuteBatch requires a non-null, empty argument
 * array, fetches the editor from VisualCommandHelper, and skips the call when none is open. Name
 * and description come from the Strings resources by key, and the icon comes from the engine's
 * resource manager.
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
    #region VisualIncreaseHorizontalSpacing

    [TypeGuid("{0346538F-3106-42FA-B8F0-B0277244A346}")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_IncreaseHorizontalSpacing.htm")]
    public class VisualIncreaseHorizontalSpacing : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The tooltip reuses the localized name rather than a resource of its own.
        /// </summary>
        public string ToolTipText
        {
            get { return this.Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public Icon LargeIcon
        {
            // There is no separate large icon; each access goes through SmallIcon and calls
            // GetIcon again.
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return _resourceMgr.GetString("VisualIncreaseHorizontalSpacing_Description"); }
        }

        public string Name
        {
            get { return _resourceMgr.GetString("VisualIncreaseHorizontalSpacing_Name"); }
        }

        public bool Enabled
        {
            // Keyed on the same VisualCommandType that ExecuteBatch passes to MakeSpacing.
            get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.IncreaseHorizontalSpacing); }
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
            // Any argument is an error; one argument reports 1 against the expected 0.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            // Having no open editor is not an error; the command simply has no effect.
            if (null != visualEditor)
            {
                visualEditor.MakeSpacing(VisualCommandType.IncreaseHorizontalSpacing);
            }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// There is no UI state to set up here.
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
                return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.IncreaseHorizontalSpacing.ico");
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
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "increasehorizontalspacing" };

        #endregion
    }

    #endregion
}
