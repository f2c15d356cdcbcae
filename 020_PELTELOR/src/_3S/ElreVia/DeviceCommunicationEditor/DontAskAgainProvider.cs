/*
 * Supplies a custom control panel that holds a DontAskAgainControl and reports one sub-control ID,
 * "DontAskAgain". The panel is shown, and its DontAskAgain child is the control to select. Values
 * are not passed through this provider: reading gives nothing back, and writing is ignored.
 */
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class DontAskAgainProvider : ICustomControlProvider
    {
        static internal string DONT_ASK_AGAIN = "DontAskAgain";

        public DontAskAgainProvider()
        {
            _control = new DontAskAgainControl();
            // The list starts with this single ID, which SubControlIDs returns as the same list
            // object.
            _controlIDs.Add(DONT_ASK_AGAIN);
        }

        #region ICustomControlProvider Members
        public Control ControlPanel
        {
            get { return _control; }
        }

        public Control ControlToSelect
        {
            get { return _control.DontAskAgain; }
        }

        public IList<string> SubControlIDs
        {
            get { return _controlIDs; }
        }

        /// <summary>
        /// Any ID, known or not, yields null and a null AllowedValues.
        /// </summary>
        public string GetValue(string stSubControlID, out IList<string> AllowedValues)
        {
            AllowedValues = null;
            return null;
        }

        public void SetValue(string stSubControlID, string stValue)
        {
        }
        #endregion

        private DontAskAgainControl _control;
        private List<string> _controlIDs = new List<string>();
        private string _stValue = string.Empty;
    }
}
