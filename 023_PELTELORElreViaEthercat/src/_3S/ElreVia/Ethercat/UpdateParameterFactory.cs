/*
 * Preserves a slave device's process-data (PDO) and service-data (SDO or IDN) settings when a
 * project device is updated to a new description. The host framework calls StartUpdateParameters
 * before the parameter update and EndUpdateParameters after it. In between, MergeParameter,
 * AddParameter and RemoveParameter consult _bKeepSettings and IsPdoParameter to answer for
 * PDO-related parameters. Start snapshots the connector's PDO list into _pdoList and its SDO or
 * IDN list into _sdoList, then strips those settings from the connector. End reloads the new
 * lists, folds the snapshots back in through MergePDOs and MergeMapping, writes the result if
 * anything changed, and clears the snapshots.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Instance fields carry state from StartUpdateParameters to EndUpdateParameters, so End only
	/// has something to merge when the same instance ran Start for that connector first.
	/// </summary>
	[TypeGuid("{EBA7F20C-EDE3-464e-A642-346E73B1E79E}")]
    public class UpdateParameterFactory : IUpdateDeviceParametersFactory2
    {
        /// <summary>
        /// Defaults to true, so PDO parameters are reported as not mergeable, addable or removable
        /// until a Start call decides otherwise. Start sets it false when it has captured the old
        /// PDO configuration for later restoring, or when the device no longer matches at all.
        /// </summary>
        private bool _bKeepSettings = true;

        /// <summary>
        /// SDO or IDN items captured at Start and compared against the new device's list in End;
        /// null until a matching Start has run.
        /// </summary>
        private ArrayList _sdoList;
        /// <summary>
        /// PDO items read from the connector before the update; a non-empty list is what makes End
        /// run the PDO merge.
        /// </summary>
        private ArrayList _pdoList;

        /// <summary>
        /// Identification of the stored device before the update; MergePDOs uses it to create a
        /// fresh instance of the old description and read its default PDOs.
        /// </summary>
        IDeviceIdentification _oldDevID;
        IDeviceIdentification _newDevID;

        public UpdateParameterFactory()
        {
        }

        public static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");

        /// <summary>
        /// Claims only connectors whose module type equals the slave type constant; the device
        /// object itself is not examined.
        /// </summary>
        public bool GetMatch(IDeviceObject deviceObject, IConnector con)
        {
            if (con.ModuleType == ETCConstants.SLAVE_TYPE)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns false only for PDO-related parameters while _bKeepSettings is true, judged by
        /// the old parameter's ID; AddParameter and RemoveParameter apply the same rule to the
        /// parameter they are given.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            if (_bKeepSettings)
                if (IsPdoParameter(oldparam))
                    return false;

            return true;
        }

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            if (_bKeepSettings)
                if (IsPdoParameter(newparam))
                    return false;

            return true;
        }

        public bool RemoveParameter(IParameterSet paramset, IParameter newparam)
        {
            if (_bKeepSettings)
                if (IsPdoParameter(newparam))
                    return false;

            return true;
        }

        /// <summary>
        /// Only provider connectors are handled; any other connector returns at once with the
        /// snapshots left as they were.
        /// </summary>
        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ConnectorRole == ConnectorRole.Provider)
            {
                // Clears the snapshots from an earlier update first, so an early exit below leaves
                // nothing stale for End to merge.
                if (_pdoList != null)
                    _pdoList.Clear();

                if (_sdoList != null)
                    _sdoList.Clear();

                try
                {
                    // Reads the stored project copy of the device. Its identification becomes
                    // _oldDevID, while the incoming deviceObject's identification becomes
                    // _newDevID.
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead((int)deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

                    if (!((metaObject == null) || ((metaObject.Object is IDeviceObject) == false)))
                    {
                        IDeviceObject oldDevice = metaObject.Object as IDeviceObject;

                        // IDs are compared without their last eight characters, so IDs differing
                        // only in that tail still count as a match. An ID shorter than eight
                        // characters makes Substring throw, and the empty catch below ends the
                        // method before anything is captured.
                        string id = deviceObject.DeviceIdentification.Id;
                        id = id.Substring(0, id.Length - 8);
                        this._newDevID = deviceObject.DeviceIdentification;
                            
                        string oldid = oldDevice.DeviceIdentification.Id;
                        this._oldDevID = oldDevice.DeviceIdentification;
                        oldid = oldid.Substring(0, oldid.Length - 8);

                        // A matching type and trimmed ID keeps the configuration. Anything else
                        // takes the else branch, which removes every host parameter.
                        if (oldDevice.DeviceIdentification.Type == deviceObject.DeviceIdentification.Type && id.Equals(oldid, StringComparison.OrdinalIgnoreCase))
                        {
                            // Becomes true if any old provider connector holds parameter 1001 with
                            // a value that parses as true, or any parent-type connector has
                            // children. For example, the value "True" parses to true and sets it,
                            // while "1" fails bool.TryParse and leaves it false. When it is true,
                            // the existing PDO parameters stay untouched.
                            bool revNumber = false;

                            foreach (IConnector con in oldDevice.Connectors)
                            {
                                if (con.ConnectorRole == ConnectorRole.Provider)
                                {
                                    if (con.HostParameterSet.Contains(1001L))
                                    {
                                        IParameter param = con.HostParameterSet.GetParameter(1001L);

                                        bool bUpdate;

                                        if ((param != null) &&
                                            (string.IsNullOrEmpty(param.Value) == false) &&
                                            (bool.TryParse(param.Value, out bUpdate)))
                                        {
                                            if (bUpdate == true)
                                                revNumber = true;
                                        }
                                    }
                                }
                                else if (con.ModuleType == ETCConstants.MODULE_TYPE_PARENT)
                                {
                                    IIoProvider ioProv = con as IIoProvider;

                                    if (ioProv.Children.Length > 0)
                                    {
                                        revNumber = true;
                                    }
                                }
                            }

                            // With neither condition present, the current PDO configuration is
                            // saved into _pdoList, PDO parameters are allowed to change, and they
                            // are stripped from the connector so the update starts without them.
                            if (revNumber == false)
                            {
                                _pdoList = new ArrayList();

                                LoadSavePDOData loadSaveData = new LoadSavePDOData();
                                loadSaveData.LoadDataFromConfig(_pdoList, connector);

                                _bKeepSettings = false;

                                // The index advances only when nothing was removed, because a
                                // removal shifts later parameters down. With PDO parameters at
                                // positions 0 and 1 and a plain one at 2, i stays 0 for two
                                // removals and then steps past the plain one.
                                for (int i = 0; i < connector.HostParameterSet.Count; )
                                {
                                    IParameter param = (IParameter)((IDataElementCollection)connector.HostParameterSet)[i];
                                    if (IsPdoParameter(param))
                                    {
                                        connector.HostParameterSet.RemoveParameter(param.Id);
                                    }
                                    else
                                    {
                                        i++;
                                    }
                                }
                            }
                            else
                            {
                                _bKeepSettings = true;
                            }

                            // The revision-number parameter is removed whether or not the PDO
                            // settings were kept.
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
                            {
                                connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_REVNUMBEROFSLAVE);
                            }

                            // The service-data list is captured as IDN or SDO items, depending on
                            // HasSercos, and then deleted from the connector configuration. End
                            // reloads it using the same check.
                            XMLFileHelper configFile = new XMLFileHelper(deviceObject);

                            if (configFile.HasSercos())
                            {
                                configFile.LoadIDNFromConfig(connector);
                                _sdoList = configFile.GetIDNList;

                                configFile.DeleteIDNConfig(connector, true);
                            }
                            else
                            {
                                configFile.LoadSDOFromConfig(connector);
                                _sdoList = configFile.GetSDOList;

                                configFile.DeleteSDOConfig(connector, true);
                            }
                        }
                        else
                        {
                            // For a different type or ID nothing is captured. i never advances, so
                            // the loop removes the first parameter each time until the set is
                            // empty.
                            _bKeepSettings = false;

                            for (int i = 0; i < connector.HostParameterSet.Count; )
                            {
                                IParameter param = (IParameter)((IDataElementCollection)connector.HostParameterSet)[i];
                                connector.HostParameterSet.RemoveParameter(param.Id);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Completes the pair begun by StartUpdateParameters, again acting on provider connectors
        /// only.
        /// </summary>
        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ConnectorRole == ConnectorRole.Provider)
            {
                if (_pdoList != null && _pdoList.Count > 0)
                {
                    bool bChanged = false;

                    ArrayList newDevList = new ArrayList();

                    LoadSavePDOData loadSaveData = new LoadSavePDOData();
                    loadSaveData.LoadDataFromConfig(newDevList, connector);

                    ArrayList mergedPdoList = new ArrayList();

                    // ArrayList.Clone is shallow, so MergePDOs receives a separate list whose
                    // PDOITEM objects are shared with newDevList.
                    bChanged = bChanged | MergePDOs(deviceObject.MetaObject.ProjectHandle, (ArrayList)newDevList.Clone(), mergedPdoList);

                    if (bChanged == true)
                    {
                        // Only when the merge reports a change are all PDOs the new configuration
                        // holds deleted and the merged items added back in list order.
                        loadSaveData.DeleteAllPdos(connector, newDevList);

                        foreach (PDOITEM item in mergedPdoList)
                        {
                            loadSaveData.AddPDOItem(mergedPdoList, item, connector);
                        }
                    }

                    // Clearing the snapshot means a second End without a new Start skips the PDO
                    // merge.
                    _pdoList.Clear();
                }

                if (_sdoList != null && _sdoList.Count > 0)
                {
                    ArrayList newdevsdolist;
                    XMLFileHelper configFile = new XMLFileHelper(deviceObject);

                    if (configFile.HasSercos())
                    {
                        configFile.LoadIDNFromConfig(connector);
                        newdevsdolist = configFile.GetIDNList;
                    }
                    else
                    {
                        configFile.LoadSDOFromConfig(connector);
                        newdevsdolist = configFile.GetSDOList;
                    }

                    bool bSave = false;

                    // Each old item is matched to a new item by index and subindex. The old value
                    // is copied over only when the default values agree or the old default is
                    // empty. For example, old default "0" and value "5" against new default "0"
                    // and value "0" sets the new value to "5"; a new default of "1" discards the
                    // old value. Old items with no counterpart are appended as they are.
                    foreach (SDOITEM olditem in _sdoList)
                    {
                        bool bFound = false;
                        foreach (SDOITEM newitem in newdevsdolist)
                        {
                            if ((newitem.uiIndex == olditem.uiIndex) && (newitem.usSubIndex == olditem.usSubIndex))
                            {
                                if (newitem.sDefaultValue == olditem.sDefaultValue || string.IsNullOrEmpty(olditem.sDefaultValue))
                                {
                                    if (newitem.sValue != olditem.sValue)
                                    {
                                        newitem.sValue = olditem.sValue;
                                        bSave = true;
                                    }
                                }

                                bFound = true;
                                break;
                            }
                        }

                        if (!bFound)
                        {
                            newdevsdolist.Add(olditem);
                            bSave = true;
                        }
                    }

                    // The list is saved only if a value was copied or an item appended, using the
                    // same IDN or SDO branch as the load.
                    if (bSave)
                    {
                        if (configFile.HasSercos())
                            configFile.SaveIDNToConfig(connector);
                        else
                            configFile.SaveSDOToConfig(connector);
                    }

                    _sdoList.Clear();
                }
            }
        }


        /// <summary>
        /// Builds mergedPdoList and returns whether the connector should be rewritten. If the old
        /// identification still resolves in the device repository, a fresh instance of the old
        /// description supplies its default PDOs, and the snapshot in _pdoList is reconciled
        /// against both old and new defaults. Otherwise the snapshot is matched directly against
        /// the new list.
        /// </summary>
        bool MergePDOs(int nProjectHandle, ArrayList newDevList, ArrayList mergedPdoList)
        {
            bool bChanged = false;
            IObjectFactory factory = null;

            if ((_oldDevID != null) && (APEnvironment.DeviceRepository.GetDevice(_oldDevID) != null))
            {
                factory = APEnvironment.CreateDeviceObjectFactory();
                IDeviceObject oldDevice;
                Guid createFlags = Guid.Empty;

                ArrayList oldDevList = new ArrayList();

                // The two factory argument arrays differ only in whether a module ID is supplied
                // and in the flag that follows it.
                if (_oldDevID is IModuleIdentification)
                {
                    string modId = ((IModuleIdentification)_oldDevID).ModuleId;

                    oldDevice = (IDeviceObject)factory.Create(new string[] {
                        _oldDevID.Type.ToString(),
                        _oldDevID.Id,
                        _oldDevID.Version,
                        modId,
                        "1",
                        nProjectHandle.ToString(),
                        createFlags.ToString() });
                }
                else
                {
                    oldDevice = (IDeviceObject)factory.Create(new string[] {
                        _oldDevID.Type.ToString(),
                        _oldDevID.Id,
                        _oldDevID.Version,
                        "",
                        "0",
                        nProjectHandle.ToString(),
                        createFlags.ToString() });
                }


                // Default PDOs from every provider connector of the freshly created old device are
                // collected into oldDevList.
                foreach (IConnector con in oldDevice.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.Provider)
                    {
                        LoadSavePDOData loadSaveData = new LoadSavePDOData();
                        loadSaveData.LoadDataFromConfig(oldDevList, con);
                    }
                }

                // opdoList holds the snapshot items not yet placed. oldDevCopy and newDevCopy end
                // up holding the default PDOs that found no counterpart on the other side.
                ArrayList opdoList = (ArrayList)_pdoList.Clone();
                ArrayList oldDevCopy = (ArrayList)oldDevList.Clone();
                ArrayList newDevCopy = (ArrayList)newDevList.Clone();

                ArrayList equalList = new ArrayList();
                ArrayList partEqualList = new ArrayList();

                // Each new default PDO is paired with old defaults of the same type. A full match
                // under IsEqual with all three flags set goes to equalList; otherwise a shared
                // index goes to partEqualList.
                foreach (PDOITEM newPdo in newDevList)
                {
                    foreach (PDOITEM oldPdo in oldDevList)
                    {
                        if (newPdo.Type == oldPdo.Type)
                        {
                            if (oldPdo.IsEqual(newPdo, true, true, true))
                            {
                                equalList.Add(newPdo);
                                oldDevCopy.Remove(oldPdo);
                                newDevCopy.Remove(newPdo);
                            }
                            else if (newPdo.uiIndex == oldPdo.uiIndex)
                            {
                                partEqualList.Add(newPdo);
                                oldDevCopy.Remove(oldPdo);
                                newDevCopy.Remove(newPdo);
                            }
                        }
                    }
                }

                // For each old default with no counterpart, the first snapshot PDO of the same
                // type and index is dropped from opdoList.
                foreach (PDOITEM oldPdo in oldDevCopy)
                {
                    foreach (PDOITEM xmlPdo in opdoList)
                    {
                        if (oldPdo.Type == xmlPdo.Type)
                        {
                            if (oldPdo.uiIndex == xmlPdo.uiIndex)
                            {
                                opdoList.Remove(xmlPdo);
                                break;
                            }
                        }
                    }
                }

                // For defaults that did not change, the snapshot PDO with the same type and index
                // is carried over as a copy.
                foreach (PDOITEM newPdo in equalList)
                {
                    foreach (PDOITEM oldPdo in opdoList)
                    {
                        if (newPdo.Type == oldPdo.Type)
                        {
                            if (newPdo.uiIndex == oldPdo.uiIndex)
                            {


                                PDOITEM addItem = new PDOITEM();
                                addItem.Clone(oldPdo);
                                mergedPdoList.Add(addItem);
                                opdoList.Remove(oldPdo);
                                break;
                            }
                        }
                    }
                }

                // For defaults that kept their index but changed content, a snapshot PDO fully
                // equal to the new default is kept as is. Otherwise the new default is copied, and
                // MergeMapping moves the snapshot's IEC addresses, mapping variables and comments
                // onto matching entries.
                foreach (PDOITEM newPdo in partEqualList)
                {
                    foreach (PDOITEM oldPdo in opdoList)
                    {
                        if (newPdo.Type == oldPdo.Type)
                        {
                            if (oldPdo.IsEqual(newPdo, true, true, true))
                            {
                                PDOITEM addItem = new PDOITEM();
                                addItem.Clone(oldPdo);
                                mergedPdoList.Add(addItem);
                                opdoList.Remove(oldPdo);
                                break;
                            }
                            else if (oldPdo.uiIndex == newPdo.uiIndex)
                            {
                                PDOITEM addItem = new PDOITEM();
                                addItem.Clone(newPdo);
                                MergeMapping(addItem, oldPdo);
                                mergedPdoList.Add(addItem);
                                opdoList.Remove(oldPdo);
                                break;
                            }
                        }
                    }
                }

                // New defaults without a counterpart are added unless an equal snapshot PDO
                // (IsEqual without flags) is still in opdoList.
                foreach (PDOITEM newPdo in newDevCopy)
                {
                    bool bFound = false;
                    foreach (PDOITEM old in opdoList)
                    {
                        if (newPdo.Type == old.Type && newPdo.IsEqual(old))
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (bFound == false)
                    {
                        PDOITEM addItem = new PDOITEM();
                        addItem.Clone(newPdo);
                        mergedPdoList.Add(addItem);
                    }
                }

                // Whatever snapshot PDOs remain unplaced are appended after everything else.
                foreach (PDOITEM opdo in opdoList)
                {
                    PDOITEM addItem = new PDOITEM();
                    addItem.Clone(opdo);
                    mergedPdoList.Add(addItem);
                }

                //Restore old settings
                bChanged = false;

                // Each merged PDO takes per-entry bAlwaysMapping and mappingMode, by position,
                // from the first fully equal snapshot item. Same-index snapshot items met before
                // that one pass mappings in through MergeMapping. Both outcomes set bChanged, so
                // it ends true exactly when mergedPdoList is non-empty.
                foreach (PDOITEM mergedPdo in mergedPdoList)
                {
                    bool bFoundNew = false;
                    foreach (PDOITEM pdoItem in _pdoList)
                    {
                        if (pdoItem.IsEqual(mergedPdo, true, true, true))
                        {
                            bChanged = true;

                            for (int i = 0; i < mergedPdo.Entry.Count; i++)
                            {
                                mergedPdo.Entry[i].bAlwaysMapping = pdoItem.Entry[i].bAlwaysMapping;
                                mergedPdo.Entry[i].mappingMode = pdoItem.Entry[i].mappingMode;
                            }

                            bFoundNew = true;
                            break;
                        }

                        if (pdoItem.uiIndex == mergedPdo.uiIndex)
                        {
                            bChanged |= MergeMapping(mergedPdo, pdoItem);
                        }
                    }

                    if (bFoundNew == false)
                        bChanged = true;
                }
            }
            else
            {
                // Each new PDO fully equal to a snapshot item is replaced by a copy of that item,
                // but keeps the new PDO's bAlwaysMapping and mappingMode per entry. Same-index
                // snapshot items met earlier merge their mappings into newPdo. Unmatched new PDOs
                // are added as the same objects, not copies.
                foreach (PDOITEM newPdo in newDevList)
                {
                    bool bFound = false;
                    foreach (PDOITEM pdoItem in _pdoList)
                    {
                        if (newPdo.Type == pdoItem.Type)
                        {
                            if (pdoItem.IsEqual(newPdo, true, true, true))
                            {
                                PDOITEM addItem = new PDOITEM();
                                addItem.Clone(pdoItem);
                                mergedPdoList.Add(addItem);
                                bFound = true;

                                bChanged = true;
                                for (int i = 0; i < newPdo.Entry.Count; i++)
                                {
                                    addItem.Entry[i].bAlwaysMapping = newPdo.Entry[i].bAlwaysMapping;
                                    addItem.Entry[i].mappingMode = newPdo.Entry[i].mappingMode;
                                }
                                break;
                            }

                            if (pdoItem.uiIndex == newPdo.uiIndex)
                            {
                                bChanged |= MergeMapping(newPdo, pdoItem);
                            }
                        }
                    }
                    if (bFound == false)
                    {
                        mergedPdoList.Add(newPdo);
                    }
                }
            }

            //We have to redo the indices because they are not allways correct in new devices
            if (bChanged == true)
            {
                // TX and RX items are numbered separately in list order. For example, the order
                // TX, RX, TX, RX yields config indices 0, 0, 1, 1.
                int iTx = 0;
                int iRx = 0;

                foreach (PDOITEM pItem in mergedPdoList)
                {
                    if (pItem.Type == PDOTYPE.TX)
                    {
                        pItem.iConfigIndex = iTx++;
                    }
                    else
                    {
                        pItem.iConfigIndex = iRx++;
                    }
                }
            }

            return bChanged;
        }

        /// <summary>
        /// Entries match by equal name, or by equal index and subindex, since &amp;&amp; binds
        /// tighter than ||. Every key in the old entry's IEC-address, mapping-variable and comment
        /// dictionaries overwrites the new entry's value. The method returns true if any key was
        /// copied, even one with the same value, and an old entry matching several new entries is
        /// copied into each.
        /// </summary>
        bool MergeMapping(PDOITEM newItem, PDOITEM oldItem)
        {
            bool bRet = false;

            foreach (PDOITEMENTRY newEntry in newItem.Entry)
            {
                foreach (PDOITEMENTRY oldEntry in oldItem.Entry)
                {
                    if (newEntry.sName == oldEntry.sName ||
                        newEntry.uiIndex == oldEntry.uiIndex &&
                    newEntry.usSubIndex == oldEntry.usSubIndex)
                    {
                        foreach (KeyValuePair<string, string> item in oldEntry._dictIecAddress)
                        {
                            bRet = true;
                            newEntry._dictIecAddress[item.Key] = item.Value;
                        }

                        foreach (KeyValuePair<string, string> item in oldEntry._dictMappingVariable)
                        {
                            bRet = true;
                            newEntry._dictMappingVariable[item.Key] = item.Value;
                        }
                        foreach (KeyValuePair<string, string> item in oldEntry._dictComments)
                        {
                            bRet = true;
                            newEntry._dictComments[item.Key] = item.Value;
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Recognises PDO-related IDs. These are the half-open range from ETC_MAPNUMBEROFOUTPUTS up
        /// to ETC_MAPNUMBEROFINPUTS plus 0x1000000, the 0x200000 IDs starting at ETC_RXPDO_ENTRIES,
        /// the two no-PDO IDs, the two info IDs, and the 81 IDs from ETC_SYNCMANPARAADR through
        /// that value plus 80.
        /// </summary>
        private bool IsPdoParameter(IParameter param)
        {
            if (param.Id >= (long)ETCConstants.ETC_MAPNUMBEROFOUTPUTS && param.Id < (long)(ETCConstants.ETC_MAPNUMBEROFINPUTS + 0x1000000))
                return true;

            if (param.Id >= (long)ETCConstants.ETC_RXPDO_ENTRIES && param.Id < (long)(ETCConstants.ETC_RXPDO_ENTRIES + 0x200000))
                return true;

            if (param.Id == ETCConstants.ETC_NOTXPDO || param.Id == ETCConstants.ETC_NORXPDO)
                return true;

            if (param.Id == ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS || param.Id == ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS)
                return true;

            if (param.Id >= (long)ETCConstants.ETC_SYNCMANPARAADR && param.Id <= (long)(ETCConstants.ETC_SYNCMANPARAADR + 80))
                return true;

            return false;
        }
    }
}
