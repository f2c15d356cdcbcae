/*
 * Builds and caches fixed lists of object indices, grouped by input and output object type, for a
 * small set of device profile numbers. GetProfile is the only way to get an instance: it checks a
 * static cache first and only builds a new profile, via InitializeProfile, for numbers 401 and
 * 406. Each profile number maps to one shared instance for the life of the process, and callers
 * read its entries through the two list properties.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class DeviceProfile
    {
        #region Members
        /// <summary>
        /// Static cache keyed by profile number, shared by all callers; GetProfile adds entries on
        /// first use and nothing removes them.
        /// </summary>
        private static Dictionary<UInt16, DeviceProfile> s_dtProfiles = new Dictionary<ushort,DeviceProfile>();
        private List<DeviceProfileEntry> _lInputDeviceProfiles = new List<DeviceProfileEntry>();
        private List<DeviceProfileEntry> _lOutputDeviceProfiles = new List<DeviceProfileEntry>();

        /// <summary>
        /// Pairs an object type with the object indices that belong to it; copying an entry copies
        /// the list reference, so both copies share one list.
        /// </summary>
        public struct DeviceProfileEntry
        {
            public ObjectType eInputType;
            public List<int> lObjectList;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so instances come only from GetProfile, which keeps one instance per profile
        /// number in the cache.
        /// </summary>
        private DeviceProfile(UInt16 usProfile)
        {
            InitializeProfile(usProfile);
        } // DeviceProfile
        #endregion

        #region Methods
        /// <summary>
        /// Get a DeviceProfile depending on its profile number
        /// </summary>
        /// <param name="usProfile">Device profile number</param>
        /// <returns>Device profile</returns>
        public static DeviceProfile GetProfile(UInt16 usProfile)
        {
            DeviceProfile dtProfile = null;

            // A cache hit returns the existing instance, so repeated calls for 401 give the same
            // object and the same lists.
            if(!s_dtProfiles.TryGetValue(usProfile, out dtProfile))
            {
                // Only 401 and 406 are built; any other number leaves dtProfile null and adds
                // nothing to the cache, so every call for it returns null again.
                switch(usProfile)
                {
                    case 401:
                        dtProfile = new DeviceProfile(usProfile);
                        s_dtProfiles.Add(usProfile, dtProfile);
                        break;
                    case 406:
                        dtProfile = new DeviceProfile(usProfile);
                        s_dtProfiles.Add(usProfile, dtProfile);
                        break;
                    default:
                        break;
                } // switch
            }

            return dtProfile;
        } // GetProfile

        /// <summary>
        /// device profile initialisation
        /// </summary>
        /// <param name="usProfile">Device profile number</param>
        private void InitializeProfile(UInt16 usProfile)
        {
            DeviceProfileEntry buffer;

            // Fills the two lists according to the number; an unlisted number leaves both lists
            // empty.
            switch (usProfile)
            {
                // Profile 401 yields two input entries (four digital indices, one analog) and two
                // output entries (four digital indices, one analog).
                case 401:
                    // input profiles
                    buffer = new DeviceProfileEntry();
                    buffer.eInputType = ObjectType.DigInputs;
                    buffer.lObjectList = new List<int>();
                    buffer.lObjectList.Add(0x6000);   // 8 bit input (first)
                    buffer.lObjectList.Add(0x6020);   // 8 bit input
                    buffer.lObjectList.Add(0x6100);   // 8 bit input (first)
                    buffer.lObjectList.Add(0x6120);   // 8 bit input
                    this._lInputDeviceProfiles.Add(buffer);

                    buffer = new DeviceProfileEntry();
                    buffer.eInputType = ObjectType.AnaInputs;
                    buffer.lObjectList = new List<int>();
                    buffer.lObjectList.Add(0x6401);   // AI16 input
                    this._lInputDeviceProfiles.Add(buffer);

                    // output profiles
                    buffer = new DeviceProfileEntry();
                    buffer.eInputType = ObjectType.DigOutputs;
                    buffer.lObjectList = new List<int>();
                    buffer.lObjectList.Add(0x6200);   // 8 bit output (first)
                    buffer.lObjectList.Add(0x6220);   // 8 bit output
                    buffer.lObjectList.Add(0x6300);   // 8 bit output (first)
                    buffer.lObjectList.Add(0x6320);   // 8 bit output
                    this._lOutputDeviceProfiles.Add(buffer);

                    buffer = new DeviceProfileEntry();
                    buffer.eInputType = ObjectType.AnaOutputs;
                    buffer.lObjectList = new List<int>();
                    buffer.lObjectList.Add(0x6411);   // AO16 output
                    this._lOutputDeviceProfiles.Add(buffer);
                    break; // 401

                // Profile 406 adds a single input entry and leaves the output list empty.
                case 406:
                    // input profiles
                    buffer.eInputType = ObjectType.Encoder;
                    buffer.lObjectList = new List<int>();
                    buffer.lObjectList.Add(0x6020);   // Encoder
                    this._lInputDeviceProfiles.Add(buffer);
                    break; // 406

                default:
                    break;
            } // switch

        } // InitializeProfile
        #endregion

        #region Properties
        /// <summary>
        /// Gets Input device profiles
        /// </summary>
        public List<DeviceProfileEntry> lInputDeviceProfiles
        {
            // Returns the live list rather than a copy; because the instance is cached and shared,
            // a caller's change is seen by every later caller of the same profile number.
            get { return _lInputDeviceProfiles; }
        }

        /// <summary>
        /// Gets Output device profiles
        /// </summary>
        public List<DeviceProfileEntry> lOutputDeviceProfiles
        {
            // Same sharing as the input list: changes made through this property persist in the
            // cached profile.
            get { return _lOutputDeviceProfiles; }
        }
        #endregion
    } // DeviceProfile
} // PELTELOR.ElreVia.DeviceEditorCANbus
