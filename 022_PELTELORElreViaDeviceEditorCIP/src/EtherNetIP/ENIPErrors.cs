/*
 * Checks the EtherNetIP targets below each scanner device and collects findings as ENIPErrors
 * objects. For every used connector of a target, it checks the RPI of each connection against the
 * scanner and flags a duplicate IP address. CheckAndShowErrors posts new findings to the message
 * window, and CheckErrors only collects them. GetLanguageModel turns everything collected so far
 * into message text for the precompiler. One CheckENIPSettings instance keeps its list across
 * calls and uses a show mark, so each finding is posted at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// One finding: its type fixes the message position, the severity and the format text, and
    /// Params fills that text.
    /// </summary>
    public class ENIPErrors
    {
        public enum ENIPErrorType
        {
            RPI,
            DUPLICATE_IP
        }

        private ENIPErrorType _eErrorType = ENIPErrorType.RPI;

        /// <summary>
        /// Written as the p value in LanguageModel for RPI findings; POS_IP plays the same role for
        /// duplicate IPs.
        /// </summary>
        public const long POS_RPI = 922746880L;

        public const long POS_IP = 922746881L;

        /// <summary>
        /// Must hold two entries for RPI and one for DUPLICATE_IP, because ErrorText indexes them
        /// without checking the length.
        /// </summary>
        private string[] _astParams;

        private Guid _objectGuid;

        private long _lPosition = 0;

        internal ENIPErrors(ENIPErrorType eType, Guid objectGuid, params string[] stParams)
        {
            _astParams = stParams;
            _objectGuid = objectGuid;
            _eErrorType = eType;
                
            // Maps the type to its message position; a type not listed here would keep position 0.
            switch (_eErrorType)
            {
                case ENIPErrorType.RPI:
                    _lPosition = ENIPErrors.POS_RPI;
                    break;
                case ENIPErrorType.DUPLICATE_IP:
                    _lPosition = ENIPErrors.POS_IP;
                    break;
            }
        }

        public string[] Params
        {
            get { return _astParams; }
        }

        internal Severity severity
        {
            get
            {
                // Both current types yield Warning, so LanguageModel writes "warning" for every
                // finding this file creates; Information is only the fallback.
                Severity iSeverity = Severity.Information;
                if (_eErrorType == ENIPErrorType.RPI)
                {
                    iSeverity = Severity.Warning;
                }
                else if (_eErrorType == ENIPErrorType.DUPLICATE_IP)
                {   
                    iSeverity = Severity.Warning;
                }
                return iSeverity;
            }
        }

        /// <summary>
        /// Guid to Find Object to Show ErrorText in Graphical Editor
        /// </summary>
        internal Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
            set
            {
                _objectGuid = value;
            }
        }

        #region IMessage-Members
        /// <summary>
        /// returns the error message text
        /// </summary>
        public virtual string ErrorText
        {
            get
            {
                string stResult = string.Empty;
                switch (_eErrorType)
                {
                    case ENIPErrorType.RPI:
                        // The first two params become format arguments 0 and 1 of the ErrorRPI
                        // resource text; with fewer than two an IndexOutOfRangeException is
                        // thrown.
                        stResult = string.Format(PELTELOR.ElreVia.DeviceEditorCIP.Strings.ErrorRPI, _astParams[0], _astParams[1]);
                        break;
                    case ENIPErrorType.DUPLICATE_IP:
                        stResult = string.Format(PELTELOR.ElreVia.DeviceEditorCIP.Strings.ErrorDuplicateIP, _astParams[0]);
                        break;
                }
                return stResult;
            }
        }

        public long ErrorPosition
        {
            get
            {
                return _lPosition;
            }
        }

        /// <summary>
        /// Message Model for Precompiler
        /// </summary>
        public string LanguageModel
        {
            get
            {
                // Example for an RPI finding with a set guid: {messageguid '<guid>'}, then {p
                // 922746880 }, then {warning '<text>' show_precompile} and {warning '<text>'
                // show_compile}, each on its own line.
                string stlanguageModell = ErrorText;
                string stResult = string.Empty;
                string stSeverity = "";
                if (severity == Severity.Error)
                {
                    stSeverity = "error";
                }
                else if (severity == Severity.Information)
                {
                    stSeverity = "info";
                }
                else if (severity == Severity.Warning)
                {
                    stSeverity = "warning";
                }
                else
                {
                    return string.Empty;
                }

                // With Guid.Empty only the two severity lines are written, without an object link
                // or position.
                if (_objectGuid != Guid.Empty)
                {
                    stResult += string.Format("{{messageguid '{0}'}}\n", _objectGuid);
                    stResult += string.Format("{{p {0} }}\n", ErrorPosition);
                }
                // The error text is spliced into the format string itself, so it must contain no {
                // or } that string.Format would take as a placeholder; doubled braces come out as
                // single literal braces.
                stResult += string.Format("{{{0} '" + stlanguageModell + "' show_precompile}}\n", stSeverity);
                // This last line ends with \n\r, while the earlier lines end with \n.
                stResult += string.Format("{{{0} '" + stlanguageModell + "' show_compile}}\n\r", stSeverity);
                
                return stResult;
            }
        }
        #endregion
    }

    /// <summary>
    /// Collects ENIP findings across calls and posts each one to the message window at most once.
    /// </summary>
    public class CheckENIPSettings
    {
        /// <summary>
        /// Grows with every check call and is emptied only by Dispose; GetLanguageModel reports its
        /// whole content.
        /// </summary>
        List<ENIPErrors> _liGenericErrors = new List<ENIPErrors>();

        /// <summary>
        /// Number of list entries already posted; ShowErrors posts only the entries from this index
        /// on.
        /// </summary>
        private int _iShowFrom = 0;

        public CheckENIPSettings()
        {
        }

        /// <summary>
        /// Leaves the list null, so this must be the last call on the instance.
        /// </summary>
        public void Dispose()
        {
            _liGenericErrors.Clear();
            _liGenericErrors = null;
        }

        /// <summary>
        /// Adds findings for every device child of the scanner whose identification type is the
        /// EtherNetIP target type.
        /// </summary>
        private void CheckAllSlaves(IDeviceObject scannerdevice)
        {
            int hProj = scannerdevice.MetaObject.ProjectHandle;
            // A negative project handle means no child is checked.
            if (hProj >= 0)
            {
                IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
                foreach (Guid guid in scannerdevice.MetaObject.SubObjectGuids)
                {
                    IMetaObject metaObject = null;
                    metaObject = APEnvironment.ObjectMgr.GetObjectToRead(hProj, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType()))
                    {
                        bool bIsOpen = false;
                        IDeviceEditorFrame openDeviceEditor = null;
                        IDeviceObject slave = null;
                        // An open device editor for the child supplies its in-editor device
                        // object. An editor with that guid that is not a device editor frame ends
                        // the search with bIsOpen false, so the stored object is used instead.
                        foreach (IEditor editor in editors)
                        {
                            if (editor.ObjectGuid == guid)
                            {
                                openDeviceEditor = editor as IDeviceEditorFrame;
                                if (openDeviceEditor == null)
                                {
                                    break;
                                }
                                bIsOpen = true;
                                break;
                            }
                        }

                        //On the fly erzeugtes DeviceObject holen
                        if (!bIsOpen)
                        {
                            slave = CIPHelper.GetDeviceObject(metaObject);
                        }
                        else
                        {
                            slave = openDeviceEditor.GetDeviceObject(false);
                        }

                        if (slave != null)
                        {
                            if (slave.DeviceIdentification.Type == CIPConstants.ETHERNETIPTARGET_TYPE)
                            {
                                foreach (IConnector10 connector in slave.Connectors)
                                {
                                    // Only connectors that EtherNetIPHelper reports as used are
                                    // checked for RPI and duplicate IP.
                                    if (EtherNetIPHelper.CheckChildConnectorUsed(connector))
                                    {
                                        //RPI Check
                                        uint conCount = 0;

                                        if (connector.HostParameterSet.Contains(CIPConstants.CIP_NUMBEROFCONNECTIONS))
                                        {
                                            // conCount stays 0 when the parameter is missing, and
                                            // TryParse sets it to 0 on unreadable text, so no RPI
                                            // check runs then.
                                            uint.TryParse(connector.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS).Value, out conCount);
                                        }
                                        for (int i = 0; i < conCount; i++)
                                        {
                                            // Connection parameters are numbered from 268435457:
                                            // with three connections the indices are 268435457,
                                            // 268435458 and 268435459.
                                            long lIndex = 268435457L + i;
                                            if (!Helper.CheckRPI(EtherNetIPHelper.GetRPI(connector, lIndex), (IDeviceObject2)scannerdevice))
                                            {
                                                // Both the RPI and the bus task cycle time are
                                                // divided by 1000 before they become the two message
                                                // parameters.
                                                _liGenericErrors.Add(new ENIPErrors(ENIPErrors.ENIPErrorType.RPI, guid, (EtherNetIPHelper.GetRPI(connector, lIndex) / 1000).ToString(), (CIPHelper.GetBusTaskCycleTime((IDeviceObject2)scannerdevice) / 1000).ToString()));
                                            }
                                        }
                                        // Duplicate IP
                                        if (!Helper.CheckDuplicateIP(connector, EtherNetIPHelper.GetAssignedScanner(slave)))
                                        {
                                            // Runs once per used connector whatever its connection
                                            // count, and the finding carries the connector's IP
                                            // address.
                                            _liGenericErrors.Add(new ENIPErrors(ENIPErrors.ENIPErrorType.DUPLICATE_IP, guid, EtherNetIPHelper.GetIP(connector)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prüft die Konnektoren der aktuellen Objects nach Fehler.
        /// Zeigt die ENIPMessages im Messages-Fenster
        /// </summary>
        /// <param name="masterGuids"></param>
        public void CheckAndShowErrors(ICollection<Guid> masterGuids)
        {
            // Clears the whole ENIP message category before adding new messages. The error list
            // itself is not cleared, but only errors found by this call are shown.
            APEnvironment.MessageStorage.ClearMessages(ENIPMessageCategory.Instance);
            // Moving the mark to the current count keeps ShowErrors from posting findings
            // collected by earlier calls.
            _iShowFrom = _liGenericErrors.Count;
            // Only the primary project is searched for the given guids.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (projectHandle >= 0)
            {
                foreach (Guid guid in masterGuids)
                {
                    IMetaObjectStub dev = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(dev.ObjectType))
                    {
                        // Devices whose type implements IHiddenObject, or that any hidden-object
                        // adorner hides, are skipped.
                        if (!typeof(IHiddenObject).IsAssignableFrom(dev.ObjectType) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(dev)))
                        {
                            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                            if (metaObject != null)
                            {
                                IDeviceObject deviceObject = CIPHelper.GetDeviceObject(metaObject);

                                if (deviceObject != null)
                                {
                                    // Only scanner devices start a check; targets are reached
                                    // through their scanner.
                                    if (deviceObject.DeviceIdentification.Type == CIPConstants.ETHERNETIPSCANNER_TYPE)
                                    {
                                        CheckAllSlaves(deviceObject);
                                        // ShowErrors runs once per scanner and posts only the
                                        // errors not yet shown.
                                        ShowErrors();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prüft die Konnektoren der aktuellen Objects nach Fehler.
        /// </summary>
        /// <param name="masterGuids"></param>
        public void CheckErrors(ICollection<Guid> masterGuids)
        {
            // Same scan as CheckAndShowErrors, but it neither clears the window, moves the show
            // mark nor posts. Its findings are read through GetLanguageModel, and a later
            // CheckAndShowErrors moves the mark past them, so they never reach the window.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (projectHandle >= 0)
            {
                foreach (Guid guid in masterGuids)
                {
                    IMetaObjectStub dev = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(dev.ObjectType))
                    {
                        if (!typeof(IHiddenObject).IsAssignableFrom(dev.ObjectType) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(dev)))
                        {
                            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                            if (metaObject != null)
                            {
                                IDeviceObject deviceObject = CIPHelper.GetDeviceObject(metaObject);

                                if (deviceObject != null)
                                {
                                    if (deviceObject.DeviceIdentification.Type == CIPConstants.ETHERNETIPSCANNER_TYPE)
                                    {
                                        CheckAllSlaves(deviceObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Baut das Language Model für alle Errors zusammen.
        /// </summary>
        /// <returns></returns>
        public string GetLanguageModel()
        {
            string stResult = string.Empty;
            // Concatenates the LanguageModel text of every collected finding in list order; an
            // empty list gives an empty string.
            if (_liGenericErrors.Count > 0)
            {
                foreach (ENIPErrors enipError in _liGenericErrors)
                {
                    try
                    {
                        // A finding whose text cannot be built, such as one with too few Params,
                        // adds nothing instead of aborting the whole model.
                        stResult += enipError.LanguageModel;
                    }
                    catch
                    {
                    }
                }
            }
            return stResult;
        }

        /// <summary>
        /// Zeigt alle noch nicht angezeigten Errors im Messages-Fenster an
        /// </summary>
        private void ShowErrors()
        {
            if (_liGenericErrors.Count > _iShowFrom)
            {
                // Each finding is posted on its own, so one that fails to build or post does not
                // stop the rest.
                foreach (ENIPErrors enipError in _liGenericErrors.Skip(_iShowFrom))
                {
                    try
                    {
                        ENIPMessage message = new ENIPMessage(enipError);
                        APEnvironment.MessageStorage.AddMessage(ENIPMessageCategory.Instance, message);
                    }
                    catch
                    {
                    }
                }
                // Moves the mark to the end, so the next pass posts only findings added after this
                // one.
                _iShowFrom = _liGenericErrors.Count;
            }
        }
    }
}
