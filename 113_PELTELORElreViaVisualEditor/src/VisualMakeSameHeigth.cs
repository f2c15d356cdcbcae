/*
 * Exposes a parameterless command that calls ChangeSize with VisualCommandType.MakeSameHeigth on
 * the visual editor open within the compound element list. Enablement is asked of
 * VisualCommandTypeEnabledHelper with the same enum value, so the enabled state matches the
 * operation. ExecuteBatch throws on null or on any argument, then fetches the editor from
 * VisualCommandHelper and does nothing when none is open. Texts are read by key from the Strings
 * resources, and the icon comes from the engine's resource manager.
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
    #region VisualMakeSameHeigth

    [TypeGuid("{DD45C127-14D2-47E3-90EC-D0FFB009A6F5}")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_MakeSameHeight.htm")]
    public class VisualMakeSameHeigth : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Empty, matching the zero arguments ExecuteBatch accepts, so replaying a recorded call
        /// succeeds.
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
            get { return _resourceMgr.GetString("VisualMakeSameHeigth_Description"); }
        }

        public string Name
        {
            get { return _resourceMgr.GetString("VisualMakeSameHeigth_Name"); }
        }

        public bool Enabled
        {
            // Must stay the same VisualCommandType as the one passed to ChangeSize below.
            get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeSameHeigth); }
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
            // One or more arguments throw, for example 3 given against 0 expected.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Null when no visual editor is open within the compound element list, in which case
            // nothing happens.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            if (null != visualEditor)
            {
                visualEditor.ChangeSize(VisualCommandType.MakeSameHeigth);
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
                // Embedded resource name, looked up relative to this command's type.
                return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MakeSameHeigth.ico");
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
        /// <summary>
        /// Static and shared across instances; these tokens are the batch command path.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "makesameheigth" };

        #endregion
    }

    #endregion
}
