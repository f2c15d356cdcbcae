/*
 * Dialog that asks for a file name as text and a 32-bit password entered in hexadecimal. Its OK
 * and Cancel buttons close it with the matching dialog result.
 */
using System;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class FileUpDownloadForm : System.Windows.Forms.Form
    {
        public FileUpDownloadForm()
        {
            InitializeComponent();

            this._numPassword.Minimum = 0;
            // The range covers every UInt32 value, so any number the control holds fits the uint
            // cast in Password. The designer's starting value of 10 is replaced by 0 below.
            this._numPassword.Maximum = System.UInt32.MaxValue;
            this._numPassword.Increment = 0x100;        // otherwise up/down button step value is 1

            this._numPassword.Value = 0;
        }

        #region Properties

        internal String FileName
        {
            get { return this._tbString.Text; }
            set { this._tbString.Text = value; }
        }

        internal UInt32 Password
        {
            get 
            {
                try
                {
                    // If the cast throws, the exception is swallowed and the getter returns 0.
                    return (uint)this._numPassword.Value;
                }
                catch { }
                return 0;
            }
            set 
            {
                try
                {
                    // A value outside the control's range throws here; the exception is swallowed
                    // and the previous value stays.
                    this._numPassword.Value = value;
                }
                catch { }
            }
        }

        #endregion
    }
}
