/*
 * Lets the user edit the background of the visual object open in the current visual editor. A
 * modal dialog is seeded with the object's current background settings. If the user confirms, the
 * chosen bitmap, colours, Use flags and, where the settings support it, gradient are written back,
 * and the editor is repainted. ExecuteBatch is the only entry point and takes no arguments.
 * Enabled and IsVisible defer to VisualCommandHelper, and the display text comes from the Strings
 * resources.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using System.Resources;
using System.Drawing;
using PELTELOR.ElreVia.VisualData;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuidAttribute("{DF2EB79B-29DA-4c1c-84AF-CC6D606890CC}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Background.htm")]
    public class BackgroundBitmapColorCommand : IStandardCommand
    {
        #region commands implementation
        /// <summary>
        /// Each instance builds its own ResourceManager over the Strings resources. Name and
        /// Description look up their keys in it on every read, and GetString yields null when a key
        /// is absent.
        /// </summary>
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public System.Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get
            {
                return this.Name; // tool tip text same as name
            }
        }

        /// <summary>
        /// Visibility depends only on the shared helper and on whether a context menu is asking.
        /// Enabled is computed separately, so the command can be shown yet disabled.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualBackground_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualBackground_Name"); }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.IsCurrentOpenVisualEditorWithinCompoundOffline();
            }
        }

        /// <summary>
        /// Any argument at all is rejected, which matches the empty array from
        /// CreateBatchArguments. For example, one argument throws with count 1 against an expected
        /// 0. With no open editor, the method returns without doing anything.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (visualEditor != null)
            {
                IVisualObject visualObject = visualEditor.CurrentVisualObject;
                // These direct casts throw InvalidCastException if the element list does not
                // implement IVisualElemList3 or the object does not implement IObject.
                IVisualElemList3 iVisualElemList3 = (IVisualElemList3)visualObject.VisualElemList;
                IBackgroundSettings backgroundSettings = iVisualElemList3.Background;
                BackgroundEditor backgroundEditor = new BackgroundEditor();
                backgroundEditor.Initialize(visualEditor,
                    ((IObject)visualObject).MetaObject.ProjectHandle,
                    ((IObject)visualObject).MetaObject.ObjectGuid,
                    backgroundSettings);
                if (backgroundEditor.ShowDialog(visualEditor) == System.Windows.Forms.DialogResult.OK)
                {
                    // Nothing is written unless the editor yields an object to modify. A null
                    // result discards the dialog's choices and also skips the repaint.
                    IMetaObject mo = visualEditor.GetObjectToModify();
                    if (mo == null)
                        return;

                    // The settings are fetched again from the editor's current object after
                    // GetObjectToModify, instead of reusing the references taken before the
                    // dialog. The writes therefore land on whatever object the editor holds at
                    // this point.
                    iVisualElemList3 = (IVisualElemList3)visualEditor.CurrentVisualObject.VisualElemList;
                    backgroundSettings = iVisualElemList3.Background;
                    // The bitmap id and colour are copied whether or not the matching Use flag
                    // ends up true, so a switched-off choice is still stored.
                    backgroundSettings.BackgroundBitmapId = backgroundEditor.BackgroundBitmapId;
                    backgroundSettings.BackgroundColor = backgroundEditor.BackgroundColor;
                    // A named colour is only kept when the dialog chose one and the settings
                    // support it; otherwise it is cleared and the plain colour set just above
                    // stands alone.
                    if (backgroundSettings is IBackgroundSettings2)
                    {
                        ((IBackgroundSettings2)backgroundSettings).NamedBackgroundColor =
                            backgroundEditor.BackgroundNamedColor;
                    }
                    backgroundSettings.UseBackgroundBitmap = backgroundEditor.UseBackgroundBitmap;
                    backgroundSettings.UseBackgroundColor = backgroundEditor.UseBackgroundColor;
                    // Gradient values exist only on IBackgroundSettings2. Settings without that
                    // interface still get the bitmap and colour changes but ignore the dialog's
                    // gradient.
                    if (backgroundSettings is IBackgroundSettings2)
                    {
                        ((IBackgroundSettings2)backgroundSettings).UseBackgroundGradient
                            = backgroundEditor.UseBackgroundGradient;
                        ((IBackgroundSettings2)backgroundSettings).BackgroundGradient
                            = backgroundEditor.BackgroundGradient;
                    }
                    
                    visualEditor.Invalidate();
                }
            }
        }

        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "backgroundbitmapcolor" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.BackgroundSelection.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// Returns the same static array on every read, giving the script name visual
        /// backgroundbitmapcolor.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BackgroundBitmapColorCommand.BATCH_COMMAND;
            }
        }
        #endregion
    }
}
