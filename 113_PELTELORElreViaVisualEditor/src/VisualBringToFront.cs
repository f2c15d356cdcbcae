/*
 * Exposes a command with no parameters that calls Order(true) on the visual editor open within the
 * compound element list; VisualSendToBack makes the same call with false. ExecuteBatch checks that
 * no arguments were given, fetches the editor from VisualCommandHelper and reorders only if one is
 * open. Enablement comes from the OrderHelper that VisualSendToBack also reads, and visibility
 * from a helper shared by the visual editor commands. Name and description are looked up by key in
 * the Strings resources, and the icon comes from the engine's resource manager.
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
    #region VisualBringToFront

    [TypeGuid("{85B7C280-5694-4dcb-919E-04D29148D982}")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Bring_to_front.htm")]
    public class VisualBringToFront : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Returns an empty array, which matches the zero arguments ExecuteBatch accepts, so a
        /// recorded batch call replays without error.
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
            get { return _resourceMgr.GetString("VisualBringToFront_Description"); }
        }

        public string Name
        {
            get { return _resourceMgr.GetString("VisualBringToFront_Name"); }
        }

        public bool Enabled
        {
            // Reads the same OrderHelper state as VisualSendToBack, so the two ordering commands
            // are enabled or disabled together.
            get { return VisualCommandHelper.OrderHelper.Enabled; }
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
            // Any argument fails. The exception gets the command path, the count given and zero as
            // the count expected, so two arguments report 2 against 0.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            // This is null when no editor is open there, and the command then silently does
            // nothing.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            if (null != visualEditor)
            {
                visualEditor.Order(true);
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
                return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.BringToFront.ico");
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
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "bringtofront" };

        #endregion
    }

    #endregion
}
