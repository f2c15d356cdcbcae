/*
 * Translates between a set of CAN feature flags and the comma-separated compiler define string
 * stored in an application's build property. ParseCompilerDefines starts with every feature
 * enabled and switches off each one whose CANOPEN_NO_ define is present, passing all other defines
 * through. GenerateCompilerDefines does the reverse: it appends one define per disabled feature to
 * the passed-through defines. UpdateCompilerDefines ties the two together. It reads the
 * application object named by the handle and GUID given to the constructor, compares the parsed
 * features with the requested ones, and writes a new define string back only when they differ.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// helper class for dynamic compiler switches
    /// </summary>
    public class CANCompilerHelper 
    {
        #region compile switches

        /// <summary>
        /// Every feature define shares this prefix. Input is upper-cased before it is compared with
        /// these names, so the names must stay upper case to match.
        /// </summary>
        public static readonly string COMPILER_DEFINES_PREFIX = "CANOPEN_";
        /// <summary>
        /// Maps to bSyncProducing in both parsing and generating.
        /// </summary>
        public static readonly string COMPILE_NOSYNC = COMPILER_DEFINES_PREFIX + "NO_SYNC";
        public static readonly string COMPILE_NOSYNCPDOS = COMPILER_DEFINES_PREFIX + "NO_SYNCPDOS";
        public static readonly string COMPILE_NOASYNCPDOS = COMPILER_DEFINES_PREFIX + "NO_ASYNCPDOS";
        public static readonly string COMPILE_NOHEARTBEATPRODUCING = COMPILER_DEFINES_PREFIX + "NO_HEARTBEATPRODUCING";
        public static readonly string COMPILE_NOHEARTBEAT = COMPILER_DEFINES_PREFIX + "NO_HEARTBEAT";
        public static readonly string COMPILE_NONODEGUARDING = COMPILER_DEFINES_PREFIX + "NO_NODEGUARDING";
        public static readonly string COMPILE_NOMODULARDEVICES = COMPILER_DEFINES_PREFIX + "NO_MODULARDEVICES";
        public static readonly string COMPILE_NODEVICESCAN = COMPILER_DEFINES_PREFIX + "NO_DEVICESCAN";
        public static readonly string COMPILE_NODIAGSTRINGS = COMPILER_DEFINES_PREFIX + "NO_DIAGSTRINGS";
        /// <summary>
        /// Maps to bTimeProducing; the define text ends in TIMEPRODUCING although the constant is
        /// named NOTIME.
        /// </summary>
        public static readonly string COMPILE_NOTIME = COMPILER_DEFINES_PREFIX + "NO_TIMEPRODUCING";
        #endregion

        #region member definitions
        /// <summary>
        /// Identify the application object whose build property UpdateCompilerDefines reads and
        /// rewrites.
        /// </summary>
        private int _nProjectHandle;
        private Guid _ApplicationGuid;
        /// <summary>
        /// Filled by the constructor with the ten feature defines.
        /// </summary>
        private List<string> lstAvailableDefines;

        static Version s_ver3500 = new Version(3, 5, 0, 0);
        #endregion

        #region constructor
        /// <summary>
        /// The handle and GUID are only stored here; no object is opened until
        /// UpdateCompilerDefines runs.
        /// </summary>
        public CANCompilerHelper(int nProjectHandle, Guid ApplicationGuid)
        {
            _nProjectHandle = nProjectHandle;
            _ApplicationGuid = ApplicationGuid;

            this.lstAvailableDefines = new List<string>();
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOSYNC);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOSYNCPDOS);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOASYNCPDOS);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOHEARTBEATPRODUCING);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOHEARTBEAT);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NONODEGUARDING);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOMODULARDEVICES);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NODEVICESCAN);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NODIAGSTRINGS);
            this.lstAvailableDefines.Add(CANCompilerHelper.COMPILE_NOTIME);

        }
        #endregion

        #region Methods
        /// <summary>
        /// Brings the application's compiler defines in line with features. The object is first
        /// opened for reading and reopened for modification only when a change is needed. The
        /// finally block commits only an object in modify state, so a visit that changes nothing
        /// writes nothing. Any exception is swallowed without a message, but the finally block
        /// still commits an object already opened for modification.
        /// </summary>
        public void UpdateCompilerDefines(CANFeatures features)
        {
            IMetaObject metaObj = null;
            try
            {
                metaObj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _ApplicationGuid);
                if (metaObj != null)
                {
                    IBuildProperty buildProp = metaObj.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty;
                    // A missing build property is replaced by a fresh one; it is attached to the
                    // object only through AddProperty below, when a change is written.
                    if (buildProp == null)
                    {
                        buildProp = APEnvironment.CreateBuildProperty();
                    }

                    List<string> lstCurrentDefines;
                    // lstCurrentDefines receives every define that is not a feature define, so
                    // user defines survive the rewrite.
                    CANFeatures currentFeatures = ParseCompilerDefines(buildProp.CompilerDefines, out lstCurrentDefines);

                    if (!currentFeatures.Equals(features))
                    {
                        // Code can only be excluded by conditional compiling (starting with V3.5).
                        // Otherwise no define can be excluded, so all features are enabled.
                        bool bChangeRequired;
                        // Excluding features is honored only with compiler 3.5 or newer and only
                        // when features.bConditionalCompile is set. In every other case the
                        // request is replaced by all-enabled, and a write happens only if the
                        // stored defines still disable something. Example: an older compiler with
                        // CANOPEN_NO_SYNC stored leads to a write that drops that define; with no
                        // feature defines stored, nothing is written.
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0) && features.bConditionalCompile)
                        {
                            bChangeRequired = true;
                        }
                        else
                        {
                            features.EnableAll();
                            bChangeRequired = !currentFeatures.Equals(features);
                        }

                        if (bChangeRequired)
                        {
                            // The object is reopened for modification, but the build property
                            // fetched from the read-only copy is the one updated and added back.
                            metaObj = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _ApplicationGuid);
                            if (metaObj != null)
                            {
                                buildProp.CompilerDefines = GenerateCompilerDefines(features, lstCurrentDefines);
                                metaObj.AddProperty(buildProp);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Commit only when the object reached modify state.
                if (metaObj != null && metaObj.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Initializes the defines of the compiler settings
        /// </summary>
        /// <param name="stCompilerDefines"></param>
        /// <param name="lstCurrentDefines">values not recognized</param>
        public CANFeatures ParseCompilerDefines(string stCompilerDefines, out List<string> lstCurrentDefines)
        {
            CANFeatures features = new CANFeatures();
            List<string> lstCurrentDefinesTemp = new List<string>();

            // Every feature starts enabled, and each recognized define clears exactly one flag, so
            // a feature whose define is absent counts as enabled.
            features.EnableAll();

            // setting current compiler switches
            foreach (string stDefine in stCompilerDefines.Trim().Split(','))
            {
                // Matching ignores case and surrounding blanks; for example ' canopen_no_sync '
                // clears bSyncProducing.
                string stTrimmedDefine = stDefine.Trim().ToUpperInvariant();

                if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NODEVICESCAN))
                {
                    features.bDeviceScan = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOHEARTBEAT))
                {
                    features.bHeartbeat = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOHEARTBEATPRODUCING))
                {
                    features.bHeartbeatProducing = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOMODULARDEVICES))
                {
                    features.bModularDevices = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NONODEGUARDING))
                {
                    features.bNodeguarding = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOSYNCPDOS))
                {
                    features.bSyncPDOs = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOASYNCPDOS))
                {
                    features.bAsyncPDOs = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOSYNC))
                {
                    features.bSyncProducing = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NODIAGSTRINGS))
                {
                    features.bDiagStrings = false;
                }
                else if (stTrimmedDefine.Equals(CANCompilerHelper.COMPILE_NOTIME))
                {
                    features.bTimeProducing = false;
                }
                else
                {
                    // Unknown entries keep their original case and are trimmed, while blank
                    // entries from an empty string or doubled commas are dropped. Example: 'FOO,
                    // canopen_no_heartbeat,,' yields lstCurrentDefines = [FOO] and bHeartbeat
                    // false.
                    if (!string.IsNullOrWhiteSpace(stTrimmedDefine))
                    {
                        lstCurrentDefinesTemp.Add(stDefine.Trim());
                    }
                }
            }
            lstCurrentDefines = lstCurrentDefinesTemp;
            return features;
        }

        /// <summary>
        /// Builds the string from the pass-through defines, followed by one define per disabled
        /// feature in the fixed order below. The feature defines are added to lstAdditionalDefines
        /// itself, so the caller's list also holds them afterwards. Example: additional [FOO] with
        /// bHeartbeat and bSyncProducing false gives 'FOO, CANOPEN_NO_HEARTBEAT, CANOPEN_NO_SYNC'.
        /// </summary>
        public string GenerateCompilerDefines(CANFeatures features, List<string> lstAdditionalDefines)
        {
            string stCompilerDefinote = string.Empty;
            

            if (!features.bDeviceScan) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NODEVICESCAN);
            if (!features.bHeartbeat) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOHEARTBEAT);
            if (!features.bHeartbeatProducing) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOHEARTBEATPRODUCING);
            if (!features.bModularDevices) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOMODULARDEVICES);
            if (!features.bNodeguarding) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NONODEGUARDING);
            if (!features.bSyncPDOs) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOSYNCPDOS);
            if (!features.bAsyncPDOs) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOASYNCPDOS);
            if (!features.bSyncProducing) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOSYNC);
            if (!features.bDiagStrings) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NODIAGSTRINGS);
            if (!features.bTimeProducing) lstAdditionalDefines.Add(CANCompilerHelper.COMPILE_NOTIME);

            foreach (string stDefine in lstAdditionalDefines)
            {
                // The separator is written only once text exists, so the result never starts with
                // a comma. An empty list with all features enabled gives an empty string.
                if (!string.IsNullOrWhiteSpace(stCompilerDefinote))
                {
                    stCompilerDefinote += ", ";
                }
                stCompilerDefinote += stDefine;
            }
            return stCompilerDefinote;
        }
        #endregion
    }
}
