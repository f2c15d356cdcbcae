/*
 * Loads generic device options from the sub-elements of host parameter 0x1000 of a connector into
 * public fields. First it resets a default EtherNetIP connection, then it overrides the RPI and
 * the OT and TO support flags with whichever sub-elements are present. Any field whose sub-element
 * is missing keeps its current value.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class GenericDeviceOptions
    {
        #region Device-Options

        /// <summary>
        /// Stays false unless a CreateOnlyByteChannels sub-element exists.
        /// </summary>
        public bool _bOnlyByteChannels;
        /// <summary>
        /// Starts at the largest uint value and changes only when a MaxConnection sub-element
        /// exists.
        /// </summary>
        public uint _uiMaxConnection = 0xffffffff;
        /// <summary>
        /// Receives the defaults from GenericConnection, then the values read from the
        /// sub-elements.
        /// </summary>
        public EthernetIPConnection _genericconnection = new EthernetIPConnection();
        public bool _bTORunIdleEnabled = false;
        public bool _bOTRunIdleEnabled = true;
        /// <summary>
        /// Defaults to true. If a ShowUserParameterPage value is present but is neither true nor
        /// false, bool.TryParse writes false on failure.
        /// </summary>
        public bool _bShowUserParameterPage = true;

        /// <summary>
        /// All options are sub-elements of this one host parameter, and the string constants below
        /// are their names.
        /// </summary>
        private const long DEVICEOPTIONS_PARAMETER_ID = 0x1000;
        private const string DEVICEOPTIONS_MAXCONNECTION = "MaxConnection"; //max connection number of devices
        // default ethernet connection
        private const string DEVICEOPTIONS_RPI_DEFAULT = "RPI_Default";
        private const string DEVICEOPTIONS_CREATEONLYBYTECHANNELS = "CreateOnlyByteChannels";
        private const string DEVICEOPTIONS_OTNULLSUPPORTED = "OTNullSupported";
        private const string DEVICEOPTIONS_OTMULTICASTSUPPORTED = "OTMulticastSupported";
        private const string DEVICEOPTIONS_OTPOINT2POINTSUPPORTED = "OTPoint2PointSupported";
        private const string DEVICEOPTIONS_TONULLSUPPORTED = "TONullSupported";
        private const string DEVICEOPTIONS_TOMULTICASTSUPPORTED = "TOMulticastSupported";
        private const string DEVICEOPTIONS_TOPOINT2POINTSUPPORTED = "TOPoint2PointSupported";
        private const string DEVICEOPTIONS_OTFIXEDSIZE = "OTFixedSize";
        private const string DEVICEOPTIONS_OTVARIABLESIZE = "OTVariableSize";
        private const string DEVICEOPTIONS_TOFIXEDSIZE = "TOFixedSize";
        private const string DEVICEOPTIONS_TOVARIABLESIZE = "TOVariableSize";
        private const string DEVICEOPTIONS_SHOWUSERPARAMETERPAGE = "ShowUserParameterPage";




        /// <summary>
        /// Safe to call again: the connection is reset each time, while the other fields keep their
        /// earlier values for any sub-element that is now missing.
        /// </summary>
        public void ReadGenericeDeviceOptions(IConnector con)
        {
            // The reset must come first so the values read afterwards override the generic ones
            // instead of being overwritten by them.
            _genericconnection.GenericConnection();

            // Without the parameter, or when it has no sub-elements, nothing but the reset
            // connection changes.
            if (con.HostParameterSet.Contains(DEVICEOPTIONS_PARAMETER_ID))
            {
                IParameter parameter = con.HostParameterSet.GetParameter(DEVICEOPTIONS_PARAMETER_ID);
                if (parameter != null)
                {
                    if (parameter.HasSubElements)
                    {
                        // Scratch value for the support flags. Each flag is written only when its
                        // sub-element exists, and it gets false when the text is not a valid
                        // boolean.
                        bool dummy = false;
                        // read the max connection number
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_MAXCONNECTION))
                        {
                            // Passing the field as out means a failed parse overwrites the default
                            // with 0; the RPI below works the same way.
                            uint.TryParse(parameter.SubElements[DEVICEOPTIONS_MAXCONNECTION].Value, out _uiMaxConnection);
                        }
                        // read the default connection
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_RPI_DEFAULT))
                            uint.TryParse(parameter.SubElements[DEVICEOPTIONS_RPI_DEFAULT].Value, out _genericconnection.uiRPI);
                        // read the Device general  options
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_CREATEONLYBYTECHANNELS))
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_CREATEONLYBYTECHANNELS].Value, out _bOnlyByteChannels);
                        //Read the Connection Enabling
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_OTNULLSUPPORTED))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_OTNULLSUPPORTED].Value, out dummy);
                            _genericconnection.OTNullSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_OTMULTICASTSUPPORTED))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_OTMULTICASTSUPPORTED].Value, out dummy);
                            _genericconnection.OTMulticastSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_OTPOINT2POINTSUPPORTED))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_OTPOINT2POINTSUPPORTED].Value, out dummy);
                            _genericconnection.OTPoint2PointSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_TONULLSUPPORTED))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_TONULLSUPPORTED].Value, out dummy);
                            _genericconnection.TONullSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_TOMULTICASTSUPPORTED))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_TOMULTICASTSUPPORTED].Value, out dummy);
                            _genericconnection.TOMulticastSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_TOPOINT2POINTSUPPORTED))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_TOPOINT2POINTSUPPORTED].Value, out dummy);
                            _genericconnection.TOPoint2PointSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_OTFIXEDSIZE))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_OTFIXEDSIZE].Value, out dummy);
                            _genericconnection.OTFixedSizeSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_OTVARIABLESIZE))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_OTVARIABLESIZE].Value, out dummy);
                            _genericconnection.OTVariableSizeSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_TOFIXEDSIZE))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_TOFIXEDSIZE].Value, out dummy);
                            _genericconnection.TOFixedSizeSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_TOVARIABLESIZE))
                        {
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_TOVARIABLESIZE].Value, out dummy);
                            _genericconnection.TOVariableSizeSupported = dummy;
                        }
                        if (parameter.SubElements.Contains(DEVICEOPTIONS_SHOWUSERPARAMETERPAGE))
                            bool.TryParse(parameter.SubElements[DEVICEOPTIONS_SHOWUSERPARAMETERPAGE].Value, out _bShowUserParameterPage);

                    }
                }
            }
        }
        #endregion
    }
}
