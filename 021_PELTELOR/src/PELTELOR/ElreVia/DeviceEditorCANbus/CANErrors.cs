/*
 * Models CAN configuration problems as objects that yield message text, a severity, a position
 * marker and a language-model snippet. The base class picks its text by CANErrorType and formats
 * it from the string parameters given at construction. PDOCOBIDError and TimingError override the
 * text, and PDOCOBIDError also overrides the severity; both reuse the base position and
 * LanguageModel logic. LanguageModel reads ErrorText, severity and ErrorPosition, so overrides
 * carry into it automatically.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class CANErrors
    {
        public enum CANErrorType
        {
            BAUDRATE,
            TIMING,
            NODEID,
            COBID,
            HEARTBEAT_CONSUMING,
            SELFREFERENCING_HEARTBEAT_CONSUMER,
            MULTIPLE_SYNC_PRODUCER,
            DCF_BAUDRATE,
            AUTO_SOLVE_INFO,
            SRDO_CRC_ERROR
        }

        #region position declaration
        /// <summary>
        /// Position markers start at 2^32 and therefore need long. An error whose type has no case
        /// in the constructor keeps position 0.
        /// </summary>
        public const long POSID_CHECK_AND_FIX = 0x100000000;
        public const long POSID_COBID_CONFLICT = 0x100000001;
        public static readonly long POSID_SAFETY_SRDOPAGE = 0x200000000;
        public const long POSID_SAFETY_CRCPAGE = 0x300000000;
        #endregion

        private  CANErrorType _eErrorType;

        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Kept exactly as passed. ErrorText indexes it directly, so each error type needs as many
        /// parameters as its format string uses.
        /// </summary>
        private string[] _astParams;

        private long _lPosition;
 
        /// <summary>
        /// Only COBID and NODEID get the conflict position and only AUTO_SOLVE_INFO gets the
        /// check-and-fix position; TIMING and the remaining types stay at 0.
        /// </summary>
        internal CANErrors(CANErrorType eType, Guid objectGuid, params string[] stParams)
        {
            _astParams = stParams;
            _objectGuid = objectGuid;

            _eErrorType = eType;
            switch (_eErrorType)
            {
                case CANErrorType.COBID:
                case CANErrorType.NODEID:
                    _lPosition = POSID_COBID_CONFLICT;
                    break;
                case CANErrorType.AUTO_SOLVE_INFO:
                    _lPosition = POSID_CHECK_AND_FIX;
                    break;
            }
        }

        public string[] Params
        {
            get 
            {
                return _astParams;
            }
        }

        /// <summary>
        /// Defaults to Warning. NODEID, COBID and SRDO_CRC_ERROR are raised to Error and
        /// AUTO_SOLVE_INFO is lowered to Information. Subclasses may override this, as
        /// PDOCOBIDError does.
        /// </summary>
        internal virtual PELTELOR.ElreVia.Core.Messages.Severity severity
        {
            get
            {
                PELTELOR.ElreVia.Core.Messages.Severity eSeverity = PELTELOR.ElreVia.Core.Messages.Severity.Warning;
                if (_eErrorType == CANErrorType.NODEID)
                {
                    eSeverity = Severity.Error;
                }
                else if (_eErrorType == CANErrorType.AUTO_SOLVE_INFO)
                {
                    eSeverity = Severity.Information;
                }
                else if (_eErrorType == CANErrorType.COBID)
                {
                    eSeverity = Severity.Error;
                }
                else if (_eErrorType == CANErrorType.SRDO_CRC_ERROR)
                {
                    eSeverity = Severity.Error;
                }
                return eSeverity;
            }
        }

        internal Guid ObjectGuid
        {
            get { return _objectGuid; }
            set { _objectGuid = value; }
        }

        public virtual string ErrorText
        {
            get 
            {
                string stErrorVal = string.Empty;
                // Types with no case here, such as TIMING, COBID and SRDO_CRC_ERROR, return an
                // empty string unless a subclass overrides this property.
                switch (_eErrorType)
                {
                    case CANErrorType.BAUDRATE:
                        // Needs at least two parameters, and a non-empty third is appended after '
                        // : '. Example: params [a, b, c] give the formatted text followed by ' :
                        // c'.
                        stErrorVal = string.Format(Strings.ErrorBaudrateNotSupported, _astParams[0], _astParams[1]);
                        if (_astParams.Length > 2 && !string.IsNullOrEmpty(_astParams[2]))
                        {
                            stErrorVal += " : " + _astParams[2];
                        }
                        break;
                    case CANErrorType.MULTIPLE_SYNC_PRODUCER:
                        stErrorVal = Strings.ErrorMultipleSyncProducer + " : " + _astParams[0];
                        break;
                    case CANErrorType.HEARTBEAT_CONSUMING:
                        // The string array is passed as the params object array, so its elements
                        // fill {0}, {1} and so on in order.
                        stErrorVal = string.Format(Strings.ErrorNoHeartbeatProducer, _astParams);
                        break;
                    case CANErrorType.SELFREFERENCING_HEARTBEAT_CONSUMER:
                        stErrorVal = string.Format(Strings.ErrorSelfReferencingConsumer, _astParams[0], _astParams[1]);
                        break;
                    case CANErrorType.NODEID:
                        stErrorVal = string.Format(Strings.ErrorNodeIdDouble, _astParams[0]) + " : " + _astParams[1];
                        break;
                    case CANErrorType.DCF_BAUDRATE:
                        stErrorVal = string.Format(Strings.Error_DCFBaudrateWrong, _astParams);
                        break;
                    case CANErrorType.AUTO_SOLVE_INFO:
                        stErrorVal = string.Format(Strings.InfoAutoErrorSolving, _astParams);
                        break;
                }
                return stErrorVal; 
            }
        }

        /// <summary>
        /// Returns the same text as ErrorText unless a subclass overrides it.
        /// </summary>
        public virtual string ErrorProviderText
        {
            get
            {
                return this.ErrorText;
            }
        }

        public virtual long ErrorPosition
        {
            get { return _lPosition; }
        }

        /// <summary>
        /// Returns up to three lines. When an object GUID is set, it starts with a messageguid line
        /// and a p line holding ErrorPosition. The last line holds the error, info or warning
        /// keyword, the quoted ErrorText and show_precompile. A severity outside those three yields
        /// an empty string. Example: a NODEID error with a GUID produces the GUID line, '{p
        /// 4294967297 }' and an '{error ...}' line.
        /// </summary>
        public string LanguageModel
        {
            get
            {
                string stErrorMessage = ErrorText;
                string langModel = string.Empty;

                string errorType;
                if (this.severity == Severity.Error)
                {
                    errorType = "error";
                }
                else if (this.severity == Severity.Information)
                {
                    errorType = "info";
                }
                else if (this.severity == Severity.Warning)
                {
                    errorType = "warning";
                }
                else
                {
                    return string.Empty;
                }

                if (this._objectGuid != Guid.Empty)
                {
                    langModel += string.Format("{{messageguid '{0}'}}\n", this._objectGuid);
                    langModel += string.Format("{{p {0} }}\n", this.ErrorPosition);
                }

                // The doubled braces in the format strings produce literal braces around each
                // entry.
                langModel += string.Format("{{{0} '" + stErrorMessage + "' show_precompile}}\n", errorType);

                return langModel;
            }
        }        
    }

    public class PDOCOBIDError : CANErrors
    {
        public enum PDOCOBIDErrorType
        {
            INVALID_COBID,
            DUPLICATE_COBID,
        }

        private PDOCOBIDErrorType _eType;

        /// <summary>
        /// ErrorText reads the COB-ID from the first entry only and lists every entry, so at least
        /// one PDO must be added before the text is read.
        /// </summary>
        public System.Collections.Generic.List<PDO> lAffectedPDOs = new System.Collections.Generic.List<PDO>();

        /// <summary>
        /// Always passes CANErrorType.COBID, so the base class assigns the COB-ID conflict position
        /// and Error severity.
        /// </summary>
        internal PDOCOBIDError(PDOCOBIDErrorType eType, Guid objectGuid)
            :base(CANErrorType.COBID, objectGuid)
        {
            _eType = eType;
        }

        public override string ErrorText
        {
            get
            {
                string stErrorVal = string.Empty;
                System.Diagnostics.Debug.Assert(lAffectedPDOs.Count > 0);

                string stPDOs = string.Empty;
                int nCount = 0;
                uint uiCobID = lAffectedPDOs[0].pdodata.uiCobID;
                // The top two bits are masked off before the value is printed in IEC hex notation.
                // Example: 0xC0000181 gives '16#181'.
                string stCobID = "16#" + (uiCobID & 0x3FFFFFFF).ToString("X");

                foreach (PDO pdo in lAffectedPDOs)
                {
                    // Each entry's {0} is filled right after the entry is appended, so earlier
                    // entries are already plain text. With PDO index 0x1800 an entry reads 'Dev
                    // (PDO 16#1800)', and entries are joined by ', '.
                    stPDOs += pdo.stDeviceName + " (PDO 16#{0})";
                    stPDOs = string.Format(stPDOs, pdo.uiPDOIndex.ToString("X"));
                    if (++nCount < lAffectedPDOs.Count)
                    {
                        stPDOs += ", ";
                    }
                }

                // Invalid COB-IDs put the PDO list before the message, while duplicates put it
                // after.
                switch (_eType)
                {
                    case PDOCOBIDErrorType.INVALID_COBID:
                        stErrorVal = stPDOs + ": " + string.Format(Strings.ErrorCobIDOutsideRange, stCobID);
                        break;
                    case PDOCOBIDErrorType.DUPLICATE_COBID:
                        stErrorVal = string.Format(Strings.ErrorDoubleCobID, stCobID) + " : " + stPDOs;
                        break;
                }
                return stErrorVal;
            }
        }

        internal override Severity severity
        {
            get
            {
                // From compiler 3.5.11 on, an out-of-range COB-ID is only a warning. Duplicates,
                // and out-of-range COB-IDs on older compilers, keep the base severity, which is
                // Error for COBID.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) 
                    && _eType == PDOCOBIDErrorType.INVALID_COBID)
                {
                    return Severity.Warning;
                }                    
                return base.severity;
            }
        }
    }


    public class TimingError : CANErrors
    {
        public enum TimingErrorType
        {
            HEARTBEAT,
            NODEGUARDING,
            TIME,
            HEARTBEAT_CONSUMING,
            SYNC_TIME,
            SRDO
        }

        private TimingErrorType _eTimingType;

        /// <summary>
        /// Chooses the text by timing subtype and formats it with the full parameter array. SRDO
        /// has no case and yields an empty string.
        /// </summary>
        public override string ErrorText
        {
            get
            {
                string stErrorVal = string.Empty;

                switch (_eTimingType)
                {
                    // conflicting heartbeat producing time
                    case TimingErrorType.HEARTBEAT:
                        stErrorVal = string.Format(Strings.ErrorHeartbeatTiming, Params);
                        break;
                    case TimingErrorType.HEARTBEAT_CONSUMING:
                        stErrorVal = string.Format(Strings.ErrorHeartbeatConsumerTiming, Params);
                        break;
                    case TimingErrorType.NODEGUARDING:
                        stErrorVal = string.Format(Strings.ErrorNodeGuardingTiming, Params);
                        break;
                    case TimingErrorType.SYNC_TIME:
                        stErrorVal = string.Format(Strings.ErrorSyncTiming, Params);
                        break;
                    case TimingErrorType.TIME:
                        stErrorVal = string.Format(Strings.Error_TIMEIntervall, Params);
                        break;
                }

                return stErrorVal;
            }
        }

        public TimingErrorType ErrorType 
	    { 
		    get { return _eTimingType;}
	    }
 
        /// <summary>
        /// Base type TIMING gives position 0 and Warning severity.
        /// </summary>
        internal TimingError(TimingErrorType eType, Guid objectGuid, params string[] astParams)
            : base(CANErrorType.TIMING, objectGuid, astParams)
        {
            _eTimingType = eType;
        }
    }
}
