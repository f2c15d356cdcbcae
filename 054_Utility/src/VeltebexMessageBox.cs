/*
 * Wraps MessageBox.Show into information, warning, error and question dialogs that share a default
 * owner and a default caption. Overloads without an owner use the engine's frame as owner when it
 * is a Form, and overloads without a caption use DefaultCaption, which returns ProductName. Each
 * chain ends in an overload that takes an owner, and that overload turns on right alignment and
 * right-to-left reading when the owner is a Form whose RightToLeft is Yes. Until ProductName is
 * set, dialogs without an explicit caption are given a null caption.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace Utility
{
    /// <summary>
    /// This class is a helper class 
    /// </summary>
    public static class VeltebexMessageBox
    {
        #region Properties
        /// <summary>
        /// Static, so a single product name is shared by all callers of these dialogs.
        /// </summary>
        private static String _productName;
        public static String ProductName
        {
            get
            {
                return VeltebexMessageBox._productName;
            }
            set
            {
                VeltebexMessageBox._productName = value;
            }
        }

        /// <summary>
        /// Read each time a dialog is shown, so a later change to ProductName affects every dialog
        /// shown after it.
        /// </summary>
        public static String DefaultCaption
        {
            get
            {
                return ProductName;
            }
        }

        #endregion

        #region private helpers

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
        private static Form ElreViaParentForm
        {
            // Returns null when there is no engine, when the engine has no frame, when the frame
            // is not a Form, or when reading them throws; that null is then passed on to
            // MessageBox.Show as the owner.
            get
            {
                System.Windows.Forms.Form form = null;
                try
                {
                    if(SystemInstances.Engine != null && SystemInstances.Engine.Frame != null)
                    {
                        // The as cast gives null rather than throwing when the frame is some other
                        // type.
                        form = SystemInstances.Engine.Frame as System.Windows.Forms.Form;
                    }
                }
                catch
                {
                    //Do nothing we just dont know how to set the parent in this case  
                }
                return form;
            }
        }
        #endregion

        #region public message box methods
        /// <summary>
        /// Overloads without an owner look up the parent form at call time, so they pick up
        /// whatever frame the engine currently has.
        /// </summary>
        public static void ShowMessage(string text)
        {
            VeltebexMessageBox.ShowMessage(VeltebexMessageBox.ElreViaParentForm, text);
        }
        public static void ShowMessage(string text, string caption)
        {
            VeltebexMessageBox.ShowMessage(VeltebexMessageBox.ElreViaParentForm, text, caption);
        }
        public static void ShowMessage(System.Windows.Forms.IWin32Window owner, string text)
        {
            VeltebexMessageBox.ShowMessage(owner, text, VeltebexMessageBox.DefaultCaption);
        }
        /// <summary>
        /// new MessageBoxOptions() is the zero value, meaning no options. Only an owner that is
        /// itself a Form with RightToLeft.Yes switches on right alignment and right-to-left
        /// reading. A Form set to Inherit, or an owner that is only an IWin32Window, gets
        /// left-to-right layout. The dialog always has a single OK button and the information icon.
        /// </summary>
        public static void ShowMessage(System.Windows.Forms.IWin32Window owner, string text, string caption)
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (owner is System.Windows.Forms.Form && (owner as System.Windows.Forms.Form).RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }
            
            System.Windows.Forms.MessageBox.Show(owner, text, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1,options);
        }

        /// <summary>
        /// Follows the same overload chain and right-to-left rule as ShowMessage, but shows the
        /// warning icon.
        /// </summary>
        public static void ShowWarning(string text)
        {
            VeltebexMessageBox.ShowWarning(VeltebexMessageBox.ElreViaParentForm, text);
        }
        public static void ShowWarning(string text, string caption)
        {
            VeltebexMessageBox.ShowWarning(VeltebexMessageBox.ElreViaParentForm, text, caption);
        }
        public static void ShowWarning(System.Windows.Forms.IWin32Window owner, string text)
        {
            VeltebexMessageBox.ShowWarning(owner, text, VeltebexMessageBox.DefaultCaption);
        }
        public static void ShowWarning(System.Windows.Forms.IWin32Window owner, string text, string caption)
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (owner is System.Windows.Forms.Form && (owner as System.Windows.Forms.Form).RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            System.Windows.Forms.MessageBox.Show(owner, text, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1,options);
        }

        public static void ShowError(string text)
        {
            VeltebexMessageBox.ShowError(VeltebexMessageBox.ElreViaParentForm, text);
        }
        public static void ShowError(string text, string caption)
        {
            VeltebexMessageBox.ShowError(VeltebexMessageBox.ElreViaParentForm, text, caption);
        }
        public static void ShowError(System.Windows.Forms.IWin32Window owner, string text)
        {
            VeltebexMessageBox.ShowError(owner, text, VeltebexMessageBox.DefaultCaption);
        }
        /// <summary>
        /// Errors use the Stop icon, with the same single OK button and the same right-to-left rule
        /// as the other dialogs.
        /// </summary>
        public static void ShowError(System.Windows.Forms.IWin32Window owner, string text, string caption)
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (owner is System.Windows.Forms.Form && (owner as System.Windows.Forms.Form).RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            System.Windows.Forms.MessageBox.Show(owner, text, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop, System.Windows.Forms.MessageBoxDefaultButton.Button1, options);

        }

        /// <summary>
        /// Question overloads form a chain: those without an owner fetch ElreViaParentForm, those
        /// without a caption use DefaultCaption, and all of them return the DialogResult of the
        /// button the user clicked.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowQuestion(string text, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return VeltebexMessageBox.ShowQuestion(VeltebexMessageBox.ElreViaParentForm, text, buttons);
        }
        public static System.Windows.Forms.DialogResult ShowQuestion(string text, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxDefaultButton defaultButton)
        {
            return VeltebexMessageBox.ShowQuestion(VeltebexMessageBox.ElreViaParentForm, text, buttons, defaultButton);
        }
        public static System.Windows.Forms.DialogResult ShowQuestion(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return VeltebexMessageBox.ShowQuestion(VeltebexMessageBox.ElreViaParentForm, text, caption, buttons);
        }
        public static System.Windows.Forms.DialogResult ShowQuestion(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxDefaultButton buttonDefault)
        {
            return VeltebexMessageBox.ShowQuestion(VeltebexMessageBox.ElreViaParentForm, text, caption, buttons, buttonDefault);
        }
        public static System.Windows.Forms.DialogResult ShowQuestion(System.Windows.Forms.IWin32Window owner, string text, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return VeltebexMessageBox.ShowQuestion(owner, text, VeltebexMessageBox.DefaultCaption, buttons);
        }
        /// <summary>
        /// With no defaultButton argument, the first button is the default, for example Yes for
        /// YesNo or OK for OKCancel.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowQuestion(System.Windows.Forms.IWin32Window owner, string text, string caption, System.Windows.Forms.MessageBoxButtons buttons)
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (owner is System.Windows.Forms.Form && (owner as System.Windows.Forms.Form).RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, System.Windows.Forms.MessageBoxIcon.Question,System.Windows.Forms.MessageBoxDefaultButton.Button1, options);

        }
        /// <summary>
        /// Passes the caller's buttons and defaultButton straight through to MessageBox.Show, after
        /// applying the same right-to-left rule as the other dialogs.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowQuestion(System.Windows.Forms.IWin32Window owner, string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxDefaultButton defaultButton)
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (owner is System.Windows.Forms.Form && (owner as System.Windows.Forms.Form).RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, System.Windows.Forms.MessageBoxIcon.Question, defaultButton, options);

        }
        /// <summary>
        /// Calls MessageBox.Show directly with DefaultCaption rather than delegating, so it gives
        /// the same result as the owner, text, caption, buttons and defaultButton overload called
        /// with DefaultCaption as the caption.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowQuestion(System.Windows.Forms.IWin32Window owner, string text, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxDefaultButton defaultButton)
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (owner is System.Windows.Forms.Form && (owner as System.Windows.Forms.Form).RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return System.Windows.Forms.MessageBox.Show(owner, text, DefaultCaption, buttons, System.Windows.Forms.MessageBoxIcon.Question, defaultButton,options);

        }
        #endregion
    }
}
