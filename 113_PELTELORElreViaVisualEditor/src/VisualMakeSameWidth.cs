/*
 * Exposes a parameterless command that calls ChangeSize with VisualCommandType.MakeSameWidth on
 * the visual editor open within the compound element list. VisualCommandTypeEnabledHelper is
 * consulted with the same enum value for enablement, which keeps the enabled state consistent with
 * the action. ExecuteBatch throws on a null array or on any argument, then fetches the editor from
 * VisualCommandHelper and skips the call if none is open. Display texts come by key from the
 * Strings resources, and the icon comes from the engine's resource manager.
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
    #region VisualMakeSameWidth

    [TypeGuid("{C48E34A3-BCAE-44E0-9241-1289B50C587B}")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_MakeSameWidth.htm")]
    public class VisualMakeSameWidth : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Empty, because ExecuteBatch rejects every argument; recording and replaying the command
        /// therefore round-trips.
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
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return _resourceMgr.GetString("VisualMakeSameWidth_Description"); }
        }

        public string Name
        {
            get { return _resourceMgr.GetString("VisualMakeSameWidth_Name"); }
        }

        public bool Enabled
        {
            // This must name the same VisualCommandType passed to ChangeSize, or the enabled state
            // would follow another operation.
            get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeSameWidth); }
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
            // A single argument already fails, reporting 1 against 0.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Null when no visual editor is open within the compound element list; the command
            // then does nothing.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            if (null != visualEditor)
            {
                visualEditor.ChangeSize(VisualCommandType.MakeSameWidth);
            }
        }

        #endregion

        #region ICommand Members

        public void AddedToUI()
        {
        }

        #endregion

        #region IStandardCommand Members

        public Icon SmallIcon
        {
            get
            {
                // Embedded icon resource name, resolved against this command's type.
                return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MakeSameWidth.ico");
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
            // Groups this command with the other visual editor commands.
            get { return VisualEditorCommandCategory.Guid; }
        }

        #endregion

        #region IHasBatchCommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "makesamewidth" };

        #endregion
    }

    #endregion
}
