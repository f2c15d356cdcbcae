/*
 * Holds one finding from the DeviceNet check: the GUID of the device object it points to and the
 * message text shown for it.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Class DeviceNetErrors
    /// </summary>
    internal class DeviceNetErrors
    {
        private string _stErrorMsg;
        private Guid _objectGuid;

        #region Constructor
        internal DeviceNetErrors(Guid objectGuid, string stErrorMsg)
        {
            _stErrorMsg = stErrorMsg;
            _objectGuid = objectGuid;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Settable because a duplicate address record gets further device names appended after it
        /// is created.
        /// </summary>
        internal string ErrorMsg
        {
            get { return _stErrorMsg; }
            set { _stErrorMsg = value; }
        }

        internal Guid ObjectGuid
        {
            get { return _objectGuid; }
            set { _objectGuid = value; }
        }
        #endregion
    }
}
