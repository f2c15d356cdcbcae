using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Represents a dongle with its handle and info text.
    /// </summary>
    public class DongleItem
    {
        #region Fields
        private long _nHandle = -1;
        private string _stInfoText = string.Empty;
        #endregion

        #region ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        public DongleItem(){}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nHandle">Handle of dongle</param>
        /// <param name="stInfoText">Info text</param>
        internal DongleItem(long nHandle , string stInfoText)
        {
            _nHandle = nHandle;
            _stInfoText = stInfoText;
        }
        #endregion

        #region properties
        /// <summary>
        /// Get and set handle of dongle.
        /// </summary>
        internal long Handle
        {
            get { return _nHandle; }
            set { _nHandle = value; }
        }

        /// <summary>
        /// Get and set info text of dongle
        /// </summary>
        internal string InfoText
        {
            get { return _stInfoText; }
            set { _stInfoText = value; }
        }

        /// <summary>
        /// Returns the serial number of the dongle
        /// </summary>
        internal string SerialNumber
        {
            get
            {
                string stSerialNumber = string.Empty;
                try
                {
                    // Takes the text between "SN=" and the first comma, for example "SN=3-1234,
                    // ..." gives "3-1234"; a missing marker or comma makes Substring throw, and
                    // the empty string is returned.
                    int startIdx = _stInfoText.IndexOf("SN=") + 3;
                    int nEnd = _stInfoText.IndexOf(",");
                    stSerialNumber = _stInfoText.Substring(startIdx, nEnd - startIdx);
                }
                catch { }
                return stSerialNumber;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Converts the dongle into a string.
        /// </summary>
        /// <returns>Returns a string reresenting the dongle (Handle and infotext)</returns>
        public override string ToString()
        {
            // A handle of -1 or an empty info text means the item was never filled in, so the
            // default type name is returned.
            if (_nHandle != -1 && !string.IsNullOrEmpty(_stInfoText))
            {
                bool bHardDongle;
                //hard dongle
                bool bIsHardDongle = IsHardDongle(out bHardDongle);

                // When the serial check could not be parsed, IsHardDongle reports an error and
                // returns true; that case gets the handle prefix instead of the hard dongle label.
                if (bIsHardDongle && !bHardDongle)
                {
                    return Strings.HardDongleText + ": " + _stInfoText;
                }
                else if(bHardDongle)
                {
                    return _nHandle.ToString() + ": " + _stInfoText;
                }
                //softcontainer
                else
                {
                    return Strings.SoftcontainerText + ": " + _stInfoText;
                }
            }
            return base.ToString();
        }

        /// <summary>
        /// Returns whether the dongle is a hard dongle or not.
        /// </summary>
        /// <param name="bError">Is true if an error occured.</param>
        /// <returns>Is true if the dongle is a hard dongle</returns>
        internal bool IsHardDongle(out bool bError)
        {
            bError = false;
            bool bIsHardDongle = true;

            try
            {
                // Parses the part between "SN=" and the first dash, for example "SN=2-..." gives
                // 2; values below 128 count as hard dongles.
                int startIdx = _stInfoText.IndexOf("SN=") + 3;
                int nEnd = _stInfoText.IndexOf("-");
                uint nSerialNumber;
                if (uint.TryParse(_stInfoText.Substring(startIdx, nEnd - startIdx), out nSerialNumber))
                {
                    bIsHardDongle = nSerialNumber < 128;
                }
                else
                {
                    short nChip = -1;
                    short nRevision = -1;
                    // When the serial part is not a number, the chip and revision fields decide,
                    // and both must parse to positive values.
                    int startIdxChip = _stInfoText.ToLowerInvariant().IndexOf("chip=") + 5;
                    // The chip value is taken up to the last comma in the text, so "chip=" must
                    // come right before the final field.
                    int endIdxChip = _stInfoText.ToLowerInvariant().LastIndexOf(',');
                    int startIdxRevision = _stInfoText.ToLowerInvariant().IndexOf("rev=") + 4;
                    short.TryParse(_stInfoText.Substring(startIdxChip, endIdxChip - startIdxChip), out nChip);
                    // The revision runs to the end of the text; a failed parse leaves 0 and the
                    // item counts as a software container.
                    short.TryParse(_stInfoText.Substring(startIdxRevision), out nRevision);
                    bIsHardDongle = nRevision > 0 && nChip > 0;
                }
                
            }
            catch (Exception)
            {
                // Any parse failure, such as a missing marker or a dash before "SN=", sets bError
                // and reports a hard dongle.
                bError = true;
                return true;
            } 

            return bIsHardDongle;
        }
        #endregion        
    }
}
