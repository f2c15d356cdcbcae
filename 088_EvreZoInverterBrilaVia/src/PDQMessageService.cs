/*
 * Shows messages in a rich text box, prepending each one so the newest is on top, and after every
 * change resizes a split container so the message panel collapses when the box is empty. Prompt
 * answers a set of known messages by itself, using case-insensitive text matches, and opens a
 * message box only for the rest. The list form of Prompt never shows a dialog.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;

namespace EvreZo.Inverter.BrilaVia
{
    partial class PDQMessageService : IMessageService
    {
        /// <summary>
        /// Both controls are supplied by the constructor, which sizes the splitter at once so the
        /// initial layout matches the box's current text.
        /// </summary>
        private RichTextBox richTextBoxMessage;
        private SplitContainer splitContainer;

        public PDQMessageService(RichTextBox richText, SplitContainer splitContainer)
            : base()
        {
            richTextBoxMessage = richText;
            this.splitContainer = splitContainer;
            SetSplitterContainer();
        }
        #region IMessageService Members
        /// <summary>
        /// Like Information, but signalizes an error.
        /// </summary>
        public void Error(string stMessage)
        {
            // The match ignores case. When it matches, a hint about the firmware and device
            // version is appended to the message before it is shown.
            if (stMessage.ToLowerInvariant().Contains("not enough memory on device"))
            {
                stMessage = stMessage + "The project device version may be greater than the drive's FW version. Upgrade your drive's FW to match the device" +
                    System.Environment.NewLine + "or use the Project Device Manager to change the device version (non preferred method).";
            }
            // The new line goes in front of the existing text, so the latest error appears first.
            richTextBoxMessage.Text = @"Error: " + stMessage + System.Environment.NewLine + richTextBoxMessage.Text;
            SetSplitterContainer();
        }

        /// <summary>
        /// Displays informational messages for the user.
        /// </summary>
        public void Information(string stMessage)
        {
            // The exact text "Clear Messages", compared with case, empties the box instead of
            // being logged.
            if (stMessage == "Clear Messages")
            {
                richTextBoxMessage.Text = string.Empty;
            }
            else
            {
                richTextBoxMessage.Text = @"Information: " + stMessage + System.Environment.NewLine + richTextBoxMessage.Text;
            }
            SetSplitterContainer();
        }

        /// <summary>
        /// Displays a prompting dialog with the specified message.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            //Added For Silent For New Project Wizard
            Trace.WriteLine(stMessage);
            // The checks run in order and the first match decides the answer; for example "The
            // device version ..." returns Yes without any dialog.
            if (stMessage.ToLowerInvariant().StartsWith("the project file") &&
                stMessage.ToLowerInvariant().Contains("and contains data that cannot be loaded by"))
            {
                return PromptResult.Yes;
            }

            if (stMessage.ToLowerInvariant().StartsWith("do you want to upgrade the storage format for this project?"))
            {
                return PromptResult.OK;
            }

            if (stMessage.ToLowerInvariant().StartsWith("the current project has been changed. do you want to save the changes?"))
            {
                return PromptResult.No;
            }

            if (stMessage.ToLowerInvariant().StartsWith("the device version"))
            {
                return PromptResult.Yes;
            }

            if (stMessage.ToLowerInvariant().StartsWith("the routing mode will be switched into 'advanced-routing-mode'."))
            {
                return PromptResult.Yes;
            }

            // Any message mentioning "quicktool", in any case, returns the caller's default
            // without a dialog; this check runs after the earlier ones.
            if (stMessage.ToLowerInvariant().Contains("quicktool"))
            {
                return defaultResult;
            }

            if (stMessage.ToLowerInvariant().EndsWith("however, do you want to download the latest code and replace the existing application?"))
            {
                return PromptResult.Yes;
            }

            if (stMessage.ToLowerInvariant().EndsWith("however, do you want to download the latest code changes?"))
            {
                return PromptResult.Yes;
            }

            if (stMessage.ToLowerInvariant().EndsWith("however, do you want to download the latest code?"))
            {
                return PromptResult.Yes;
            }

            if (stMessage.ToLowerInvariant().EndsWith("do you want to perform a download?"))
            {
                return PromptResult.Yes;
            }

            // OK is kept as the button set for any choice that no case below handles.
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            switch (choice)
            {
                case PromptChoice.Ok:
                    buttons = MessageBoxButtons.OK;
                    break;
                case PromptChoice.OkCancel:
                    buttons = MessageBoxButtons.OKCancel;
                    break;
                case PromptChoice.YesNo:
                    buttons = MessageBoxButtons.YesNo;
                    break;
                case PromptChoice.YesNoCancel:
                    buttons = MessageBoxButtons.YesNoCancel;
                    break;
                case PromptChoice.RetryCancel:
                    buttons = MessageBoxButtons.RetryCancel;
                    break;
                case PromptChoice.AbortRetryIgnore:
                    buttons = MessageBoxButtons.AbortRetryIgnore;
                    break;
            }
            string header = @"PDQ";
            // The dialog uses the caption "PDQ" and only the button set chosen above.
            DialogResult dr = MessageBox.Show(stMessage, header, buttons);
            // None is treated as Cancel; any result not listed below falls through to the caller's
            // default.
            switch (dr)
            {
                case DialogResult.None:
                    return PromptResult.Cancel;
                case DialogResult.OK:
                    return PromptResult.OK;
                case DialogResult.Cancel:
                    return PromptResult.Cancel;
                case DialogResult.Abort:
                    return PromptResult.Abort;
                case DialogResult.Retry:
                    return PromptResult.Retry;
                case DialogResult.Ignore:
                    return PromptResult.Ignore;
                case DialogResult.Yes:
                    return PromptResult.Yes;
                case DialogResult.No:
                    return PromptResult.No;
            }
            return defaultResult;
        }

        /// <summary>
        /// Displays a prompting dialog with the specified message and a list of prompt items.
        /// </summary>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // The selection is always an empty array, whatever the number of items.
            selection = new bool[0];
            if (stMessage.ToLowerInvariant().StartsWith("the project") &&
                stMessage.ToLowerInvariant().EndsWith("do you want to delete the corresponding files?"))
            {
                return PromptResult.Yes;
            }

            // Any other message is passed to the engine's message service as an error and traced,
            // and the method reports OK without asking the user.
            SystemInstances.Engine.MessageService.Error(stMessage);
            Trace.WriteLine(stMessage);
            return PromptResult.OK;
        }

        /// <summary>
        /// Like Information, but signalizes a warning.
        /// </summary>
        public void Warning(string stMessage)
        {
            // Prepended like Error and Information, with a "Warning: " prefix.
            richTextBoxMessage.Text = @"Warning: " + stMessage + System.Environment.NewLine + richTextBoxMessage.Text;
            SetSplitterContainer();
        }

        #endregion

        #region Methods

        /// <summary>
        /// With empty text the splitter moves to the full parent height, which hides the second
        /// panel. Otherwise the distance is the parent height minus 32, for example 400 gives 368,
        /// which leaves the second panel a strip about 32 pixels high. Any exception from the
        /// assignment is swallowed, so a layout failure never stops a message from being shown.
        /// </summary>
        private void SetSplitterContainer()
        {
            try
            {
                if (richTextBoxMessage.Text == string.Empty)
                {
                    this.splitContainer.SplitterDistance = this.splitContainer.Panel2.Parent.Height;
                }
                else
                {
                    this.splitContainer.SplitterDistance = this.splitContainer.Panel2.Parent.Height - 32;
                }
            }
            catch { };
        }
        #endregion
    }
}
