using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// This Command toggles the inline monitoring setting.
    /// </summary>
    [TypeGuid("{35A166EE-6A30-44F3-A37A-94F7A096A080}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_toggle_inline_monitoring.htm")]
    public class ToggleInlineMonitoringCommand: IToggleCommand
    {
        /// <summary>
        /// This category GUID groups the command with the other text commands; changing it moves
        /// the command to another command category.
        /// </summary>
        internal static readonly Guid TEXT_COMMAND_CATEGORY = new Guid("{457ACEE4-2A8F-4ea1-A351-8FA9A7A982D3}");

        #region IToggleCommand Members

        /// <summary>
        /// Always returns false
        /// </summary>
        public bool RadioCheck
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the value of <see cref="OptionsHelper.EnableInlineMonitoring"/>.
        /// </summary>
        public bool Checked
        {
            // The checked state is read live from the option, so the menu mark follows changes
            // made anywhere, not only through this command.
            get { return OptionsHelper.EnableInlineMonitoring; }
        }

        /// <summary>
        /// Always returns an empty array.
        /// </summary>
        /// <returns></returns>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void RemovedFromUI()
        {
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Returns the GUID of <see cref="TEXT_COMMAND_CATEGORY"/>.
        /// </summary>
        public Guid Category
        {
            get { return ToggleInlineMonitoringCommand.TEXT_COMMAND_CATEGORY; }
        }

        /// <summary>
        /// Returns the localized display name of this command.
        /// </summary>
        public string Name
        {
            get { return Strings.EnableInlineMonitoring; }
        }

        /// <summary>
        /// Set to the same value as <see cref="Name"/>
        /// </summary>
        public string Description
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Set to the same value as <see cref="Name"/>
        /// </summary>
        public string ToolTipText
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Always returns null
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Always returns null
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// This method returns true, if the just the IEC text editor is active.
        /// </summary>
        public bool Enabled
        {
            // Enabled only when the active view is a POU editor whose implementation part is an
            // IEC text editor.
            get { return IsActiveEditorIecTextEditor(); }
        }

        /// <summary>
        /// This method returns true, if it is a context menu request and the current active view uses the IEC text editor
        /// </summary>
        /// <param name="bContextMenu">True if this command is supposed to be displayed in a context menu, false if it is supposed to be displayed in a menu or toolbar.</param>
        /// <returns>Should this command be displayed in the toolbar or menu?</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The command is never shown in the main menu or toolbar, only in the context menu,
            // and only while an IEC text editor is active.
            return bContextMenu && IsActiveEditorIecTextEditor();
        }

        /// <summary>
        /// These two words form the batch path used to call this command from scripts; renaming
        /// them breaks existing scripts.
        /// </summary>
        private readonly string[] stBatchCommand = new string[] { "text_editor_base", "toggle_inline_monitoring" };
        /// <summary>
        /// Returns the batch command of this command. Use this command (with <see cref="ICommandManager.SendCommandBatch"/>.
        /// in case of automation interface or remote scripting to activate this command.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return stBatchCommand;
            }
        }

        /// <summary>
        /// This method toggles the inline monitoring setting.
        /// <remarks>You can use <see cref="OptionsHelper.EnableInlineMonitoring"/> to check the status of the setting.</remarks>
        /// </summary>
        /// <param name="arguments">Not used by this command</param>
        public void ExecuteBatch(string[] arguments)
        {
            // Flips the global option, so the change applies to every editor, not just the active
            // one.
            OptionsHelper.EnableInlineMonitoring = !OptionsHelper.EnableInlineMonitoring;
        }

        private bool IsActiveEditorIecTextEditor()
        {
            // The frame can be null, for example when no UI exists, so it is checked before the
            // active view is read.
            if (APEnvironment.Engine.Frame != null)
            {
                IPOUEditor pouEditor = APEnvironment.Engine.Frame.ActiveView as IPOUEditor;
                if (pouEditor != null)
                {
                    // Only the implementation part counts; a POU editor that shows this editor
                    // only in its declaration part does not enable the command.
                    if (pouEditor.ImplementationEditorView is IECTextEditor)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }

}
