/*
 * Exposes license entry as a standard command in the host's help category, runnable from the menu
 * or by its batch identifiers. ExecuteBatch rejects any argument and requires the host frame. It
 * also refuses to run while a primary project is open. Otherwise it opens LicenseForm prefilled
 * from the stored license and records that a license configuration was tried. Only when the dialog
 * returns OK is the edited key written back to SoftwareInformation.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using Key;

namespace License
{
    [TypeGuid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}")]
    public class LicenseCommand : IStandardCommand
    {
        /// <summary>
        /// Returned by BatchCommand and passed to the batch exceptions to name this command in
        /// their messages.
        /// </summary>
        private static readonly string[] DummyBatchCommandIdentifiers = new[] { "help", "license" };
        private static readonly Guid HelpMenuCategory = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");
        #region IStandardCommand Members

        public string[] BatchCommand
        {
            get { return DummyBatchCommandIdentifiers; }
        }

        public Guid Category
        {
            get { return HelpMenuCategory; }
        }

        public string Description
        {
            get { return Strings.LicenseCommand_Description; }
        }

        public string Name
        {
            get { return Strings.LicenseCommand_Caption; }
        }

        public string ToolTipText
        {
            get { return Strings.LicenseCommand_Description; }
        }

        #endregion

        #region ICommand Members

        public bool Enabled
        {
            get { return true; }
        }

        public Icon SmallIcon
        {
            get { return Resources.Key; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", Justification = "Hungarian notation is unnecessary.")]
        public bool IsVisible(bool isContextMenu)
        {
            // The command appears in regular menus but never in context menus.
            return !isContextMenu;
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // Any argument is an error; the exception gets the actual count and the allowed count,
            // zero.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // A null Frame means there is no interactive window, so the modal dialog cannot be
            // shown.
            if (SystemInstances.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // While a primary project is open the license is left unchanged, and the user only
            // gets an information message.
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Strings.LicenseForm_OpenedProject);
                SystemInstances.Engine.MessageService.Information(message);
                return;
            }

            using (var form = new LicenseForm())
            {
                // The form edits a key built from the current license; SoftwareInformation is
                // updated only on OK below.
                form.LicenseKey = new LicenseKey(SoftwareInformation.Instance.License);
                DialogResult result = form.ShowDialog(SystemInstances.FrameForm);
                // Set after the dialog closes, whether the user pressed OK or Cancel.
                LicenseInfo.AlreadyTryConfigLicense = true;
                if (result == DialogResult.OK)
                {
                    SoftwareInformation.Instance.License = form.LicenseKey;
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public string[] CreateBatchArguments()
        {
            // Empty because ExecuteBatch accepts exactly zero arguments.
            return new string[0];
        }

        #endregion
    }
}
