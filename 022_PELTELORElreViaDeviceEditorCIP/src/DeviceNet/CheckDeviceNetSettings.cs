/*
 * Checks the DeviceNet scanners of the primary project for node addresses used by more than one
 * device, and for RPI values that are not a whole multiple of the bus task cycle time, then
 * reports them. A public entry point filters the given GUIDs down to visible DeviceNet scanner
 * devices and runs CheckAllSlaves on each. CheckAllSlaves clears the shared result tables and
 * refills them for that one scanner. CheckAndShowErrors pushes each scanner's results into the
 * message storage straight away, while CheckErrors folds earlier scanners' results into
 * _stCheckedModel so that a later GetLanguageModel call returns text for all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Public class <c>CheckDeviceNetSettings</c>
    /// Check parameters of DeviceNet (Node address, RPI - Connection...)
    /// And show Error messages
    /// </summary>
    public class CheckDeviceNetSettings
    {
        /// <summary>
        /// Maps each node address seen (a uint parsed from the node ID parameter) to the name of
        /// the first object that used it; a later object with the same address marks a duplicate.
        /// </summary>
        private Hashtable _htNodes = new Hashtable();
        /// <summary>
        /// Keyed by node address, with one DeviceNetErrors per address found more than once. Its
        /// GUID is that of the second object seen with the address, and its message grows into a
        /// comma-separated list of names.
        /// </summary>
        private Hashtable _htDoubledID = new Hashtable();
        /// <summary>
        /// Maps the name of each object involved in a duplicate to its address; SortedList.Add
        /// throws if that name is already a key.
        /// </summary>
        private SortedList _htAllDoubleId = new SortedList();
        /// <summary>
        /// RPI warnings, one per explicit data item whose RPI does not divide evenly by the bus
        /// cycle time.
        /// </summary>
        private List<DeviceNetErrors> _liTimingErrors = new List<DeviceNetErrors>();
        /// <summary>
        /// Records reported with their own text only, with no prefix added.
        /// </summary>
        private List<DeviceNetErrors> _liGenericErrors = new List<DeviceNetErrors>();
        /// <summary>
        /// Messages of the scanners already checked by CheckErrors, ahead of the current results.
        /// </summary>
        private string _stCheckedModel = string.Empty;

        #region Constructor & Dispose
        public CheckDeviceNetSettings()
        {
        }

        /// <summary>
        /// Clears and drops every result table; any later call that reaches the tables throws
        /// NullReferenceException on the null fields.
        /// </summary>
        public void Dispose()
        {
            _htNodes.Clear();
            _htAllDoubleId.Clear();
            _htDoubledID.Clear();
            _liTimingErrors.Clear();
            _liGenericErrors.Clear();

            _htNodes = null;
            _htAllDoubleId = null;
            _htDoubledID = null;
            _liTimingErrors = null;
            _liGenericErrors = null;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears the results of the current scanner.
        /// </summary>
        private void ClearResults()
        {
            // All tables are reset together, so the findings of two scanners never mix.
            _htDoubledID.Clear();
            _htAllDoubleId.Clear();
            _htNodes.Clear();
            _liTimingErrors.Clear();
            _liGenericErrors.Clear();
        }

        /// <summary>
        /// Method CheckAllSlaves
        /// Check All Slaves for DeviceNet Settings
        /// </summary>
        /// <param name="Scanner">Device</param>
        private void CheckAllSlaves(IDeviceObject Scanner)
        {
            // A negative handle stops the method before ClearResults, so the tables keep whatever
            // the previous scanner left in them.
            int projectHandle = Scanner.MetaObject.ProjectHandle;

            if (projectHandle >= 0)
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // Results are reset for every scanner checked. CheckErrors keeps the earlier
                // scanners' messages for GetLanguageModel.
                ClearResults();

                // Builds the list of objects to scan: a CAN bus device uses its own children;
                // otherwise the first child that is an IExplicitConnector with ModuleType 15
                // supplies its children.
                Guid[] SubObjectGuids = null;
                // Connection manager
                if (Scanner.DeviceIdentification.Type == CIPConstants.CANBUS_TYPE)
                {
                    SubObjectGuids = Scanner.MetaObject.SubObjectGuids;
                }
                if (SubObjectGuids == null)
                {
                    IMetaObject go = null;

                    foreach (Guid guid in Scanner.MetaObject.SubObjectGuids)
                    {
                        go = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                        if (go != null && go.Object is IExplicitConnector && (go.Object as IExplicitConnector).ModuleType == 15)
                        {
                            SubObjectGuids = go.SubObjectGuids;
                            break;
                        }
                    }
                }

                // DeviceNet device
                if (Scanner.DeviceIdentification.Type == CIPConstants.DEVICENETSCANNER_TYPE)
                {
                    // A DeviceNet scanner replaces any list found above with its own GUID alone,
                    // so the loop below visits the scanner object itself and reaches its slaves
                    // through go.SubObjectGuids.
                    SubObjectGuids = new Guid[1];
                    SubObjectGuids[0] = Scanner.MetaObject.ObjectGuid;
                }
                // With no list there is nothing to scan, and the tables stay cleared.
                if (SubObjectGuids == null)
                {
                    return;
                }

                foreach (Guid guid in SubObjectGuids)
                {
                    IMetaObject go = null;
                    go = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);

                    if (go != null)
                    {
                        // Open editors are fetched once and reused for the child lookups below.
                        IEditor[] ed = APEnvironment.Engine.EditorManager.GetEditors();

                        bool bEditorOpened = false;
                        IDeviceEditorFrame Dev = null;
                        IDeviceObject dObject = null;

                        // If an editor is open on this object and is a device editor frame, the
                        // device object is taken from that editor rather than from the stored
                        // object. The first editor with a matching GUID ends the search even when
                        // it is not a device editor.
                        foreach (IEditor e in ed)
                        {
                            if (e.ObjectGuid == guid)
                            {
                                Dev = e as IDeviceEditorFrame;
                                if (Dev != null)
                                {
                                    bEditorOpened = true;
                                }
                                break;
                            }
                        }

                        if (bEditorOpened == false)
                        {
                            dObject = go.Object as IDeviceObject;
                        }
                        else
                        {
                            dObject = Dev.GetDeviceObject(false);
                        }

                        long cycleTime = 0;

                        // Only DeviceNet scanners are examined; other objects in the list are
                        // passed over.
                        if (dObject != null && dObject.DeviceIdentification.Type == CIPConstants.DEVICENETSCANNER_TYPE)
                        {
                            // Bus task cycle time used for every RPI check on this scanner's
                            // children; a value of 0 turns those checks off.
                            cycleTime = CIPHelper.GetBusTaskCycleTime(dObject as IDeviceObject2);

                            // The scanner's own node address takes part in the duplicate check,
                            // under the scanner's name.
                            foreach (IConnector c in dObject.Connectors)
                            {
                                // Node address
                                if (c.HostParameterSet.Contains(CIPConstants.DEVICENET_NODEID))
                                {
                                    string stValue = c.HostParameterSet.GetParameter(CIPConstants.DEVICENET_NODEID).Value;
                                    if (!string.IsNullOrEmpty(stValue))
                                    {
                                        try
                                        {
                                            uint nodeAdd = 0x00;
                                            // A value that does not parse leaves nodeAdd at 0, so
                                            // it is counted as address 0.
                                            uint.TryParse(stValue, out nodeAdd);

                                            if (!_htNodes.Contains(nodeAdd))
                                            {
                                                _htNodes.Add(nodeAdd, go.Name);
                                            }
                                            else
                                            {
                                                // Example: A, B and C all use address 5. A is stored
                                                // in _htNodes. B creates the entry with B's GUID and
                                                // message "A", then appends ", B"; C appends ", C",
                                                // giving "A, B, C" reported against B's GUID.
                                                if (!_htDoubledID.ContainsKey(nodeAdd))
                                                {
                                                    DeviceNetErrors dnErrors = new DeviceNetErrors(go.ObjectGuid, (string)_htNodes[nodeAdd]);
                                                    _htDoubledID.Add(nodeAdd, dnErrors);
                                                    _htAllDoubleId.Add(_htNodes[nodeAdd], nodeAdd);
                                                }
                                                // Add throws if this name is already a key; the
                                                // empty catch then skips the append below, so a
                                                // repeated name is not added to the message twice.
                                                _htAllDoubleId.Add(go.Name, nodeAdd);
                                                DeviceNetErrors de = _htDoubledID[nodeAdd] as DeviceNetErrors;
                                                de.ErrorMsg = de.ErrorMsg + ", " + go.Name;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            // Each child of the scanner is examined as a possible DeviceNet
                            // target, and its editor is looked up the same way as the scanner's.
                            foreach (Guid gChildGuid in go.SubObjectGuids)
                            {
                                IMetaObject moChild = null;
                                moChild = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, gChildGuid);

                                // Only children whose object is a device are checked.
                                if (typeof(IDeviceObject).IsAssignableFrom(moChild.Object.GetType()))
                                {
                                    bEditorOpened = false;
                                    Dev = null;
                                    IDeviceObject dChildObject = null;

                                    foreach (IEditor e in ed)
                                    {
                                        if (e.ObjectGuid == gChildGuid)
                                        {
                                            Dev = e as IDeviceEditorFrame;
                                            if (Dev != null)
                                            {
                                                bEditorOpened = true;
                                            }
                                            break;
                                        }
                                    }

                                    if (bEditorOpened == false)
                                    {
                                        dChildObject = moChild.Object as IDeviceObject;
                                    }
                                    else
                                    {
                                        dChildObject = Dev.GetDeviceObject(false);
                                    }

                                    // DeviceNet module
                                    if (dChildObject != null && dChildObject.DeviceIdentification.Type == CIPConstants.DEVICENETTARGET_TYPE && dChildObject.Connectors.Count > 0)
                                    {
                                        // Only targets with at least one connector reach this
                                        // loop. Each node ID joins the same address table as the
                                        // scanner's, so a child sharing the scanner's address is
                                        // reported too.
                                        foreach (IConnector c in dChildObject.Connectors)
                                        {
                                            if (c.HostParameterSet.Contains(CIPConstants.DEVICENET_NODEID))
                                            {
                                                string stValue = c.HostParameterSet.GetParameter(CIPConstants.DEVICENET_NODEID).Value;
                                                if (!string.IsNullOrEmpty(stValue))
                                                {
                                                    try
                                                    {
                                                        uint nodeAdd = 0x00;
                                                        uint.TryParse(stValue, out nodeAdd);

                                                        if (!_htNodes.Contains(nodeAdd))
                                                        {
                                                            _htNodes.Add(nodeAdd, moChild.Name);
                                                        }
                                                        else
                                                        {
                                                            if (!_htDoubledID.ContainsKey(nodeAdd))
                                                            {
                                                                DeviceNetErrors dnErrors = new DeviceNetErrors(moChild.ObjectGuid, (string)_htNodes[nodeAdd]);
                                                                _htDoubledID.Add(nodeAdd, dnErrors);
                                                                _htAllDoubleId.Add(_htNodes[nodeAdd], nodeAdd);
                                                            }
                                                            // Here the message is extended before the name goes
                                                            // into _htAllDoubleId, so a repeated name still
                                                            // lengthens the message before Add throws into the
                                                            // catch.
                                                            DeviceNetErrors de = _htDoubledID[nodeAdd] as DeviceNetErrors;
                                                            de.ErrorMsg = de.ErrorMsg + ", " + moChild.Name;
                                                            _htAllDoubleId.Add(moChild.Name, nodeAdd);
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                // The count of explicit data items comes from a
                                                // separate parameter. When that parameter is missing
                                                // or not numeric the count is 0 and no RPI is
                                                // checked. This step runs even when the node ID is
                                                // empty.
                                                uint dataItemsCount = 0;
                                                // Explicit message data items count
                                                if (c.HostParameterSet.Contains(268435456L))
                                                {
                                                    stValue = c.HostParameterSet.GetParameter(268435456L).Value;
                                                    uint.TryParse(stValue, out dataItemsCount);
                                                }
                                                for (int i = 0; i < dataItemsCount; i++)
                                                {
                                                    IParameter p = null;
                                                    // Data item parameter IDs are spaced 16777216 apart:
                                                    // item 0 is 268500992 and item 1 is 285278208.
                                                    long paramId = 268500992 + (i * 16777216);

                                                    if (c.HostParameterSet.Contains(paramId))
                                                    {
                                                        p = c.HostParameterSet.GetParameter(paramId);

                                                        if (p != null && p.HasSubElements && p.SubElements.Contains("RPI"))
                                                        {
                                                            uint rpi = 0;

                                                            // A non-numeric RPI is passed over without a
                                                            // message.
                                                            if (uint.TryParse(p.SubElements["RPI"].Value, out rpi))
                                                            {
                                                                // Example: with a cycle time of 10000 and an RPI of
                                                                // 15000 the remainder is 5000, so a warning is added
                                                                // that shows 15 and 10 (each divided by 1000 with
                                                                // integer division); an RPI of 20000 passes. An RPI
                                                                // or cycle time of 0 is not checked.
                                                                if (cycleTime != 0 && rpi != 0 && rpi % cycleTime != 0)
                                                                {
                                                                    string strType = string.Empty;

                                                                    if (p.SubElements.Contains("ConnectionType"))
                                                                    {
                                                                        byte byType = 0;
                                                                        byte.TryParse(p.SubElements["ConnectionType"].Value, out byType);

                                                                        // Without a ConnectionType sub-element the type text
                                                                        // in the message is empty; an unparsable value is
                                                                        // treated as 0.
                                                                        strType = new DeviceNetConnection() { ConfigType = byType }.Type.ToString();
                                                                    }
                                                                    string strMsg = string.Format(Strings.ErrorRPINotMultiple, strType, moChild.Name, rpi / 1000, cycleTime / 1000);
                                                                    _liTimingErrors.Add(new DeviceNetErrors(moChild.ObjectGuid, strMsg));
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Method CheckAndShowErrors
        /// Check primary project for Errors and Show errors will detect
        /// </summary>
        /// <param name="masterGuids">List of Master Device</param>
        public void CheckAndShowErrors(ICollection<Guid> masterGuids)
        {
            // Only this category's messages are removed, so a new run replaces the earlier
            // DeviceNet messages and leaves other categories alone.
            APEnvironment.MessageStorage.ClearMessages(DeviceNetMessageCategory.Instance);
            // Reset so that a following GetLanguageModel call reports only the last scanner
            // checked here.
            _stCheckedModel = string.Empty;

            int hPrimaryProject;
            hPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            if (hPrimaryProject >= 0)
            {
                // Each GUID is checked through its stub first, so the full object is read only for
                // visible device objects.
                foreach (Guid g in masterGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(hPrimaryProject, g);
                    // Skips non-devices, hidden object types, and anything a hidden object adorner
                    // asks to hide.
                    if (
                        typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
                        !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) &&
                        !APEnvironment.HiddenObjectAdorners.Any((hoa) => hoa.ShouldBeHidden(mos))
                        )
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(hPrimaryProject, g);

                        if (mo != null)
                        {
                            IDeviceObject ScannerDevice = mo.Object as IDeviceObject;
                            // ScannerDevice is used without a null test, so the object behind a
                            // device stub must be an IDeviceObject.
                            if (ScannerDevice.DeviceIdentification.Type == CIPConstants.DEVICENETSCANNER_TYPE)
                            {
                                CheckAllSlaves(ScannerDevice);
                                // ShowErrors has to run straight after each scanner's check,
                                // because the next CheckAllSlaves call clears the tables.
                                ShowErrors();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method CheckErrors
        /// Check primary project for Errors
        /// </summary>
        /// <param name="masterGuids">List of Master Device</param>
        public void CheckErrors(ICollection<Guid> masterGuids)
        {
            // Unlike CheckAndShowErrors, this adds nothing to the message view. Results are kept
            // for GetLanguageModel.
            _stCheckedModel = string.Empty;
            // Clearing here matters for the first scanner, since GetLanguageModel below would
            // otherwise copy results left over from an earlier run into _stCheckedModel.
            ClearResults();
            int hPrimaryProject;
            hPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            if (hPrimaryProject >= 0)
            {
                foreach (Guid g in masterGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(hPrimaryProject, g);
                    if (
                        typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
                        !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) &&
                        !APEnvironment.HiddenObjectAdorners.Any((hoa) => hoa.ShouldBeHidden(mos))
                        )
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(hPrimaryProject, g);

                        if (mo != null)
                        {
                            IDeviceObject ScannerDevice = mo.Object as IDeviceObject;
                            if (ScannerDevice.DeviceIdentification.Type == CIPConstants.DEVICENETSCANNER_TYPE)
                            {
                                // Runs before CheckAllSlaves, so it captures the previous
                                // scanner's results on top of all earlier ones. Example: with
                                // scanners S1 and S2, the model is empty at S1 and holds S1's
                                // messages at S2; a caller's GetLanguageModel afterwards returns
                                // S1's text followed by S2's.
                                _stCheckedModel = GetLanguageModel();
                                CheckAllSlaves(ScannerDevice);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method GetLanguageModel
        /// Generate a string containing error messages
        /// </summary>
        /// <returns>Messages</returns>
        public string GetLanguageModel()
        {
            // Starts from the text saved by CheckErrors and appends the current tables: duplicates
            // first, then timing, then generic messages.
            string xs = _stCheckedModel;
            string msg;

            if (_htDoubledID.Count > 0)
            {
                foreach (DictionaryEntry de in _htDoubledID)
                {
                    // A failing entry is skipped, and the empty catch lets the remaining entries
                    // still be written.
                    try
                    {
                        // Duplicate addresses become error entries; the key is unboxed as uint,
                        // matching how CheckAllSlaves stores it.
                        msg = string.Format(Strings.ErrorNodeIdDouble, (uint)de.Key);
                        DeviceNetErrors e = de.Value as DeviceNetErrors;
                        msg = msg + " : " + e.ErrorMsg;

                        // Each finding takes two lines: a messageguid line naming the object, then
                        // an error or warning line marked show_compile that ends in "\n\r".
                        xs += string.Format("{{messageguid '{0}'}}\n", e.ObjectGuid);
                        xs += "{error '" + msg + "' show_compile}\n\r";
                    }
                    catch
                    {
                    }
                }
            }
            if (_liTimingErrors.Count > 0)
            {
                foreach (DeviceNetErrors de in _liTimingErrors)
                {
                    try
                    {
                        // Timing problems are written as warnings, prefixed with the ErrorTiming
                        // text.
                        msg = Strings.ErrorTiming;
                        msg = msg + " : " + de.ErrorMsg;

                        xs += string.Format("{{messageguid '{0}'}}\n", de.ObjectGuid);
                        xs += "{warning '" + msg + "' show_compile}\n\r";
                    }
                    catch
                    {
                    }
                }
            }
            if (_liGenericErrors.Count > 0)
            {
                foreach (DeviceNetErrors de in _liGenericErrors)
                {
                    try
                    {
                        // Generic entries already carry their full text and are written as
                        // warnings here.
                        msg = de.ErrorMsg;

                        xs += string.Format("{{messageguid '{0}'}}\n", de.ObjectGuid);
                        xs += "{warning '" + msg + "' show_compile}\n\r";
                    }
                    catch
                    {
                    }
                }
            }
            // With no results and no saved text, the result is the empty string.
            return xs;
        }
        #endregion

        #region Show Errors
        /// <summary>
        /// Show Errors
        /// </summary>
        private void ShowErrors()
        {
            // DeviceNet Duplicated ID
            if (_htDoubledID.Count > 0)
            {
                // Same three groups in the same order as GetLanguageModel, but added to the
                // message storage as DeviceNetMessage objects tied to each record's GUID.
                foreach (DictionaryEntry de in _htDoubledID)
                {
                    try
                    {
                        string stErrMsg = string.Format(Strings.ErrorNodeIdDouble, (uint)de.Key);
                        DeviceNetErrors e = de.Value as DeviceNetErrors;
                        DeviceNetMessage c = new DeviceNetMessage(stErrMsg + " : " + e.ErrorMsg, Core.Messages.Severity.Error, e.ObjectGuid);
                        APEnvironment.MessageStorage.AddMessage(DeviceNetMessageCategory.Instance, c);
                    }
                    catch
                    {
                    }
                }
            }
            // Real time cycle
            if (_liTimingErrors.Count > 0)
            {
                // Timing records become warnings.
                foreach (DeviceNetErrors d in _liTimingErrors)
                {
                    try
                    {
                        DeviceNetMessage c = new DeviceNetMessage(Strings.ErrorTiming + " : " + d.ErrorMsg, Core.Messages.Severity.Warning, d.ObjectGuid);
                        APEnvironment.MessageStorage.AddMessage(DeviceNetMessageCategory.Instance, c);
                    }
                    catch
                    {
                    }
                }
            }
            // Generic Errors
            if (_liGenericErrors.Count > 0)
            {
                foreach (DeviceNetErrors d in _liGenericErrors)
                {
                    try
                    {
                        // Generic records are added as errors here, while GetLanguageModel writes
                        // them as warnings.
                        DeviceNetMessage c = new DeviceNetMessage(d.ErrorMsg, Core.Messages.Severity.Error, d.ObjectGuid);
                        APEnvironment.MessageStorage.AddMessage(DeviceNetMessageCategory.Instance, c);
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion
    }
}
