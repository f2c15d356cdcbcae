/*
 * Holds a J1939 transmission's destination byte, transmission mode and cycle time factor. It also
 * translates the mode to and from its localized display label, so a dropdown can edit the mode as
 * text.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Temporary storage for the transmission settings
    /// </summary>
    public class TransmissionSettings
    {
        public Byte byDestination;
        public TransmissionMode eMode;
        public UInt32 uiCycleTimeFactor;

        /// <summary>
        /// Returns the string TransmissionMode for the current set eMode
        /// </summary>
        public string TransmissionModeString
        {
            get
            {
                // Each mode maps to its localized label. Any unlisted mode shows as an empty
                // string.
                switch (this.eMode)
                {
                    case TransmissionMode.CHANGE_OF_STATE:
                        return Strings.TransmissionModeCoS;                        
                    case TransmissionMode.APPLICATION_TRIGGERED:
                        return Strings.TransmissionModeTriggered;                        
                    case TransmissionMode.CYCLIC:
                        return Strings.TransmissionModeCyclic;
                    case TransmissionMode.ON_REQUEST:
                        return Strings.TransmissionModeOnRequest;
                    default:
                        return String.Empty;
                }
            }
            set
            {
                // The value is matched through ToString against each localized label in turn, and
                // the first match sets the mode. A label that matches none of them leaves eMode
                // unchanged.
                if (value.ToString().Equals(Strings.TransmissionModeCoS))
                {
                    this.eMode = TransmissionMode.CHANGE_OF_STATE;                   
                    return;                    
                }
                if (value.ToString().Equals(Strings.TransmissionModeCyclic))
                {
                    this.eMode = TransmissionMode.CYCLIC;                    
                    return;                    
                }
                if (value.ToString().Equals(Strings.TransmissionModeOnRequest))
                {
                    this.eMode = TransmissionMode.ON_REQUEST;
                    return;
                }
                if (value.ToString().Equals(Strings.TransmissionModeTriggered))
                {
                    this.eMode = TransmissionMode.APPLICATION_TRIGGERED;
                    return;
                }
            }
        }
    }
}
