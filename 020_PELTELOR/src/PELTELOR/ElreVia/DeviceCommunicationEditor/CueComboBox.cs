/*
 * A ComboBox that shows grey placeholder text by sending the Win32 cue-banner message with the
 * stored Cue string, reapplying it once the native handle exists.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class CueComboBox : System.Windows.Forms.ComboBox
    {
        private const int CB_SETCUEBANNER = 0x1703;   // For combo boxes

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

        private string _stCue;

        public string Cue
        {
            get { return _stCue; }
            set
            {
                _stCue = value;
                UpdateCue();
            }
        }

        private void UpdateCue()
        {
            // Before the handle exists, the cue is only stored; OnHandleCreated sends it later.
            if (IsHandleCreated && (null != _stCue))
            {
                SendMessage(Handle, CB_SETCUEBANNER, (IntPtr)0, _stCue);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // A recreated handle has no banner, so it is set again.
            UpdateCue();
        }
    }
}
