/*
 * Builds, stores and checks the cross-communication (CC) settings of a Sercos III master device.
 * GetAllCrossCommunication walks the project tree below the master and collects the slave function
 * groups that can act as CC producers or consumers, sorted with CCComparer. SaveConfig flattens a
 * list of producer entries into numbered parameter pairs on a connector, one pair per consumer.
 * LoadConfig reads those pairs back and merges pairs that share a producer into one entry.
 * CheckCCSettings loads what each master connector has saved and reports an error for each saved
 * producer or consumer that is no longer among the available ones.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using static PELTELOR.ElreVia.Core.SystemInstances;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Holds no state of its own: every member is static and works only on the objects passed in
    /// and on the shared project and adaption instances it calls.
    /// </summary>
    internal class Sercos3CrossConfigHelper
    {
        /// <summary>
        /// Returns the candidate CC entries: a producer-only entry for each usable input channel
        /// and a consumer-only entry for each usable output channel of the modules below each
        /// Sercos slave of the master. The list is empty when the adaption or a master connector
        /// reports no CC support.
        /// </summary>
        public static List<CrossCommunication> GetAllCrossCommunication(IDeviceObject masterdevice)
        {
            bool isTopologyAddressByIndex = false;

            List<CrossCommunication> ccList = new List<CrossCommunication>();

            // Exits before any project access; an empty list means no CC is offered for this
            // master.
            if (!SercosIIIAdaption.IsCCSupported)
            {
                return ccList;
            }

            isTopologyAddressByIndex = Sercos3ConfigHelper.TopologyAddressByIndex(masterdevice);

            // A connector without the support parameter does not block CC. A connector with it
            // blocks CC unless its value parses as true, so an empty or unparsable value counts as
            // unsupported.
            foreach (IConnector con in masterdevice.Connectors)
            {
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SUPPORTSCC))
                {
                    bool bCCSupported = false;
                    IParameter param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SUPPORTSCC);
                    if (!string.IsNullOrEmpty(param.Value))
                    {
                        bool.TryParse(param.Value, out bCCSupported);
                    }

                    if (bCCSupported == false)
                    {
                        return ccList;
                    }
                }
            }

            // Only direct children of the master are treated as slaves; children that cannot be
            // read or are not devices are skipped.
            foreach (Guid guid in masterdevice.MetaObject.SubObjectGuids)
            {
                IMetaObject slaveObject = ObjectMgr.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, guid);
                if ((slaveObject != null) && (slaveObject.Object is IDeviceObject))
                {
                    IDeviceObject slave = slaveObject.Object as IDeviceObject;
                    if (slave.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                    {
                        // The address stays 0 when no connector carries a parsable topology
                        // address.
                        ushort usTopologyAddress = 0;
                        if (isTopologyAddressByIndex)
                        {
                            usTopologyAddress = Sercos3ConfigHelper.GetTopologyAddressByIndex(slave);
                        }
                        else
                        {
                            // If several connectors carry the address parameter, the last one with
                            // a non-empty value wins. A non-empty value that fails to parse resets
                            // the address to 0, because TryParse writes 0 on failure.
                            foreach (IConnector con in slave.Connectors)
                            {
                                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                                {
                                    IParameter param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
                                    if (!string.IsNullOrEmpty(param.Value))
                                    {
                                        ushort.TryParse(param.Value, out usTopologyAddress);
                                    }
                                }
                            }
                        }

                        // Function groups come from the slave's sub-objects, not from the slave
                        // itself; a sub-object counts when it is a slave or a module device. The
                        // entries still carry the slave's name, GUID and topology address, so all
                        // modules of one slave share that identity and differ only in IDN and IDN
                        // name.
                        foreach (Guid slavemoduleGuid in slaveObject.SubObjectGuids)
                        {
                            IMetaObject slaveModuleObject = ObjectMgr.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, slavemoduleGuid);
                            if ((slaveModuleObject != null) && (slaveModuleObject.Object is IDeviceObject))
                            {
                                IDeviceObject slavemodule = slaveModuleObject.Object as IDeviceObject;
                                if ((slavemodule.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE) || (slavemodule.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE))
                                {
                                    Sercos3ConfigHelper s3confSlavemodule = new Sercos3ConfigHelper(slavemodule);
                                    ArrayList functiongroups = s3confSlavemodule.GetFunctionGroups();
                                    foreach (FunctionGroupItem fgItem in functiongroups)
                                    {
                                        // A function group yields a producer only when three tests
                                        // pass: its input channel has a width, the disable-inputs
                                        // bit is clear in uiConfigFG, and the channel is marked as
                                        // configurable for CC.
                                        if ((fgItem.PDIn.uiChannelWidth > 0)
                                        && ((fgItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                                        && (fgItem.PDIn.bConfigurableAsCC))
                                        {
                                            CrossCommunication ccInput = new CrossCommunication();
                                            // A channel IDN of 0 means none is set, so the
                                            // function group's own IDN is used instead.
                                            if (fgItem.PDIn.EIDN.Bin != 0)
                                            {
                                                ccInput.Producer.IDN.Bin = fgItem.PDIn.EIDN.Bin;
                                            }
                                            else
                                            {
                                                ccInput.Producer.IDN.Bin = fgItem.EIDN.Bin;
                                            }

                                            ccInput.Producer.usTopologicalAddress = usTopologyAddress;
                                            ccInput.Producer.stName = slaveObject.Name;
                                            ccInput.Producer.stIDNName = fgItem.stName;
                                            ccInput.Producer.ObjectGuid = slaveObject.ObjectGuid;

                                            ccList.Add(ccInput);
                                        }

                                        // Outputs pass the same three tests, using the output
                                        // channel and the disable-outputs bit, and become a
                                        // consumer entry.
                                        if ((fgItem.PDOut.uiChannelWidth > 0)
                                            && ((fgItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                                            && (fgItem.PDOut.bConfigurableAsCC))
                                        {
                                            // The output entry holds exactly one CCSetting. Of its
                                            // producer, only the topology address is filled in.
                                            CrossCommunication ccOutput = new CrossCommunication();
                                            CCSetting setting = new CCSetting();

                                            if (fgItem.PDOut.EIDN.Bin != 0)
                                            {
                                                setting.IDN.Bin = fgItem.PDOut.EIDN.Bin;
                                            }
                                            else
                                            {
                                                setting.IDN.Bin = fgItem.EIDN.Bin;
                                            }

                                            setting.usTopologicalAddress = usTopologyAddress;
                                            ccOutput.Producer.usTopologicalAddress = usTopologyAddress;

                                            setting.stName = slaveObject.Name;
                                            setting.stIDNName = fgItem.stName;
                                            setting.ObjectGuid = slaveObject.ObjectGuid;

                                            ccOutput.Consumer.Add(setting);
                                            ccList.Add(ccOutput);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Sorting makes the result independent of the order of the project tree; CCComparer
            // describes the key.
            ccList.Sort(new CCComparer());
            return ccList;
        }

        /// <summary>
        /// Reads back the CC entries that SaveConfig stored on a connector. The count parameter
        /// gives the number of stored pairs. Pair i sits at SERCOS_FIRSTCCPARAMETER + 2*i, which
        /// holds the addresses, IDNs and cycle time, and at the next number, which holds the names
        /// and GUIDs. A missing or unparsable count gives an empty list.
        /// </summary>
        public static List<CrossCommunication> LoadConfig(IConnector con)
        {
            List<CrossCommunication> conList = new List<CrossCommunication>();
            int iNumberListElements = 0;
            // Position IDs are handed out two per pair, producer first and then consumer, so
            // CheckCCSettings can point its errors at a stored pair. For example, pair 0 gets
            // POSITION_ID and POSITION_ID+1, and pair 1 gets POSITION_ID+2 and POSITION_ID+3.
            long lPositionId = Sercos3Constants.SERCOS_CC_POSITION_ID;

            IParameter param = null;

            IDeviceObject devObj = con.GetDeviceObject();
            int projectHandle = devObj.MetaObject.ProjectHandle;

            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_NUMBEROFCC))
            {
                param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_NUMBEROFCC);
                if (!string.IsNullOrEmpty(param.Value))
                {
                    int.TryParse(param.Value, out iNumberListElements);
                }
            }

            for (int iCnt = 0; iCnt < iNumberListElements; iCnt++)
            {
                long lParam = Sercos3Constants.SERCOS_FIRSTCCPARAMETER + (iCnt * 2);
                CrossCommunication cc = new CrossCommunication();
                // IDs are used up even when the pair is later skipped or merged, which keeps them
                // tied to the pair index.
                cc.Producer.lPositionId = lPositionId++;
                CCSetting cs = new CCSetting();
                cs.lPositionId = lPositionId++;
                cc.Consumer.Add(cs);

                // A pair is used only when both of its parameters exist; otherwise nothing from it
                // is added to the list.
                if (con.HostParameterSet.Contains(lParam) && con.HostParameterSet.Contains(lParam + 1))
                {
                    if (con.HostParameterSet.Contains(lParam))
                    {
                        param = con.HostParameterSet.GetParameter(lParam);

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS))
                        {
                            IDataElement value = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS];
                            if (!string.IsNullOrEmpty(value.Value))
                            {
                                // TryParse writes straight into the field, so an unparsable value
                                // leaves 0 there.
                                ushort.TryParse(value.Value, out cc.Producer.usTopologicalAddress);
                            }
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDN)) 
                        {
                            IDataElement idn = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDN];
                            if (!string.IsNullOrEmpty(idn.Value))
                            {
                                // SaveConfig wraps IDNs and names in single quotes, and every
                                // quote is removed here before the text is parsed or stored.
                                cc.Producer.IDN.Parse(idn.Value.Replace("'", string.Empty));
                            }
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS))
                        {
                            IDataElement value = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS];
                            if (!string.IsNullOrEmpty(value.Value))
                            {
                                ushort.TryParse(value.Value, out cs.usTopologicalAddress);
                            }
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDN))
                        {
                            IDataElement idn = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDN];
                            if (!string.IsNullOrEmpty(idn.Value))
                            {
                                cs.IDN.Parse(idn.Value.Replace("'", string.Empty));
                            }
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CYCLETIME))
                        {
                             IDataElement cycletime = param.SubElements[Sercos3Constants.SERCOS_CC_CYCLETIME];
                             if (!string.IsNullOrEmpty(cycletime.Value))
                             {
                                 uint.TryParse(cycletime.Value, out cc.uiCycleTime);
                             }
                        }
                    }

                    lParam++;
                    if (con.HostParameterSet.Contains(lParam))
                    {
                        param = con.HostParameterSet.GetParameter(lParam);
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERNAME))
                        {
                            IDataElement producername = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERNAME];
                            cc.Producer.stName = producername.Value.Replace("'", string.Empty);
                            // The object GUID is read from the element's user comment, where
                            // SaveConfig puts it.
                            cc.Producer.ObjectGuid = new Guid(producername.UserComment);
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME))
                        {
                            IDataElement produceridnname = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME];
                            cc.Producer.stIDNName = produceridnname.Value.Replace("'", string.Empty);
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERNAME))
                        {
                            IDataElement consumername = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERNAME];
                            cs.stName = consumername.Value.Replace("'", string.Empty);
                            cs.ObjectGuid = new Guid(consumername.UserComment);
                        }

                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME))
                        {
                            IDataElement consumeridnname = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME];
                            cs.stIDNName = consumeridnname.Value.Replace("'", string.Empty);
                        }
                    }

                    // SaveConfig writes one pair per consumer, so pairs that repeat the same
                    // producer (same IDN bin, object GUID and IDN name) are folded into the first
                    // entry with that producer, whose consumer list grows. The merged entry keeps
                    // the producer position ID, topology address and cycle time of its first pair.
                    bool bAddProducer = true;
                    foreach (CrossCommunication crossConfig in conList)
                    {
                        if ((cc.Producer.IDN.Bin == crossConfig.Producer.IDN.Bin) && 
                            (cc.Producer.ObjectGuid == crossConfig.Producer.ObjectGuid) &&
                            (cc.Producer.stIDNName == crossConfig.Producer.stIDNName))
                        {
                            bAddProducer = false;
                            crossConfig.Consumer.AddRange(cc.Consumer);    // Add new cs to old settings
                        }
                    }

                    if (bAddProducer)
                    {
                        conList.Add(cc);
                    }
                }
            }

            return conList;
        }

        /// <summary>
        /// Writes ccList to the connector as numbered parameter pairs in a "CrossCommunication"
        /// section, one pair per consumer of each entry. It then removes leftover higher-numbered
        /// pairs and updates the stored count. Entries without consumers write nothing. Any
        /// exception during the save is caught and dropped, so the caller gets no result or error.
        /// </summary>
        public static void SaveConfig(IConnector con, List<CrossCommunication> ccList)
        {
            try
            {
                // Create section if necessary
                IParameterSet2 devParSet = null;
                IStringTable stringTable = null;
                IParameterSection2 section = null;
                // If the parameter set is not an IParameterSet2, devParSet and stringTable stay
                // null and no section is looked up.
                try
                {
                    devParSet = (IParameterSet2)con.HostParameterSet;
                    stringTable = devParSet.StringTable;
                }
                catch { }

                if (devParSet != null)
                {
                    // A null section stops the save before any parameter is changed.
                    section = SectionHelper.GetOrCreateSection(devParSet, null, "CrossCommunication");
                    if (section == null)
                    {
                        return;
                    }
                }

                // Save new Parameters

                long lParam = Sercos3Constants.SERCOS_FIRSTCCPARAMETER;
                int iCCCount = 0;
                // For example, entries with 2 and 1 consumers give three pairs at FIRST..FIRST+5
                // and a stored count of 3. The first entry's producer data is written into both of
                // its pairs.
                for (int iConsumerCnt = 0; iConsumerCnt < ccList.Count; iConsumerCnt++)
                {
                    CrossCommunication cc = ccList[iConsumerCnt];
                    foreach (CCSetting cs in cc.Consumer)
                    {
                        iCCCount++;
                        IParameter parameter = null;

                        // Remove an existing parameter that belongs to a different producer
                        string visibleName = cc.Producer.stName + "," + cc.Producer.stIDNName;
                        // The name "producer name,IDN name" decides whether an existing parameter
                        // at this number can be reused. If the name differs, the parameter is
                        // removed and created again.
                        if (con.HostParameterSet.Contains(lParam))
                        {
                            parameter = con.HostParameterSet.GetParameter(lParam);
                            if (parameter.VisibleName != visibleName)
                            {
                                con.HostParameterSet.RemoveParameter(lParam);
                                parameter = null;
                            }
                        }

                        if (parameter == null)
                        {
                            // The first parameter of a pair uses the StructCCParams data type, and
                            // its sub-elements receive the values written below.
                            IStringRef namespaceURI = stringTable.CreateStringRef(string.Empty, string.Empty, visibleName);
                            IStringRef description = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            parameter = devParSet.AddParameter(
                                /* long groupNr           */ lParam,
                                /* StringRef name         */ namespaceURI,
                                /* StringRef description  */ description,
                                /* AccessRight read       */ AccessRight.wt,
                                /* AccessRight write      */ AccessRight.wt,
                                /* ChannelType ctype      */ ChannelType.input,
                                /* string dataobjectType  */ "localTypes:StructCCParams",
                                /* IParameterSection sect */ section);
                        }

                        if (parameter != null)
                        {
                            // Each value is written only when the data type offers that
                            // sub-element. Addresses and cycle time are stored as decimal text,
                            // and IDNs in single quotes, which LoadConfig strips.
                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS].Value = cc.Producer.usTopologicalAddress.ToString();
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDN))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDN].Value = "'" + cc.Producer.IDN.ToString() + "'";
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS].Value = cs.usTopologicalAddress.ToString();
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDN))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDN].Value = "'" + cs.IDN.ToString() + "'";
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_CYCLETIME))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_CYCLETIME].Value = cc.uiCycleTime.ToString();
                            }
                        }

                        // The reset sends the second parameter at lParam + 1 through the same
                        // reuse-or-recreate check.
                        parameter = null;
                        lParam++;
                        if (con.HostParameterSet.Contains(lParam))
                        {
                            parameter = con.HostParameterSet.GetParameter(lParam);
                            if (parameter.VisibleName != visibleName)
                            {
                                con.HostParameterSet.RemoveParameter(lParam);
                                parameter = null;
                            }
                        }

                        if (parameter == null)
                        {
                            IStringRef namespaceURI = stringTable.CreateStringRef(string.Empty, string.Empty, visibleName);
                            IStringRef description = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            parameter = devParSet.AddParameter(
                                /* long groupNr           */ lParam,
                                /* StringRef name         */ namespaceURI,
                                /* StringRef description  */ description,
                                /* AccessRight read       */ AccessRight.wt,
                                /* AccessRight write      */ AccessRight.wt,
                                /* ChannelType ctype      */ ChannelType.input,
                                /* string dataobjectType  */ "localTypes:StructCCDescription",
                                /* IParameterSection sect */ section);

                            // A newly created description parameter is excluded from download when
                            // it supports that setting.
                            if (parameter is IParameter5)
                            {
                                (parameter as IParameter5).SetDownload(false);
                            }
                        }

                        if (parameter != null)
                        {
                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERNAME))
                            {
                                IDataElement producerName = parameter.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERNAME];
                                producerName.Value = "'" + cc.Producer.stName + "'";
                                // Object GUIDs go into the user comment, where LoadConfig reads
                                // them back.
                                producerName.UserComment = cc.Producer.ObjectGuid.ToString();
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME].Value = "'" + cc.Producer.stIDNName + "'";
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERNAME))
                            {
                                IDataElement consumerName = parameter.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERNAME];
                                consumerName.Value = "'" + cs.stName + "'";
                                consumerName.UserComment = cs.ObjectGuid.ToString();
                            }

                            if (parameter.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME))
                            {
                                parameter.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME].Value = "'" + cs.stIDNName + "'";
                            }
                        }

                        lParam++;
                    } // foreach consumer cc
                } // foreach cc

                // Removes parameters left over from a longer earlier list. Removal stops at the
                // first missing number, so only a contiguous run of parameters is cleared.
                while (con.HostParameterSet.Contains(lParam))
                {
                    con.HostParameterSet.RemoveParameter(lParam);
                    lParam++;
                }

                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_NUMBEROFCC))
                {
                    // The count is the number of pairs, that is of consumers, not of producer
                    // entries; LoadConfig reads exactly this many pairs. It is updated only when
                    // the count parameter already exists.
                    con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_NUMBEROFCC).Value = iCCCount.ToString();
                }
            }
            catch { }
        }

        /// <summary>
        /// Posts an error message on the master for each saved producer or consumer whose object no
        /// longer exists in the project or that GetAllCrossCommunication no longer offers. The
        /// candidate list is built once and checked against the saved configuration of every master
        /// connector.
        /// </summary>
        public static void CheckCCSettings(IDeviceObject masterdevice)
        {
            string message = string.Empty;
            List<CrossCommunication> ccList = GetAllCrossCommunication(masterdevice);

            foreach (IConnector con in masterdevice.Connectors)
            {
                int projectHandle = masterdevice.MetaObject.ProjectHandle;
                List<CrossCommunication> loadedccList = LoadConfig(con);

                if (loadedccList.Count > 0)
                {
                    foreach (CrossCommunication cc in loadedccList)
                    {
                        bool bObjectExists = false;

                        // Matching against the candidates is tried only when the producer's object
                        // still exists; ProducerEquals decides the rest.
                        if (ObjectMgr.ExistsObject(projectHandle, cc.Producer.ObjectGuid))
                        {
                            foreach (CrossCommunication cscc in ccList)
                            {
                                if (cscc.ProducerEquals(cc.Producer))
                                {
                                    bObjectExists = true;
                                }
                            }
                        }

                        if (!bObjectExists)
                        {
                            try
                            {
                                message = string.Format(strings.ErrorCCProducer, cc.Producer.stName, cc.Producer.IDN.ToString());
                                // The message carries the position ID given by LoadConfig, so it
                                // points at the stored pair. Exceptions while formatting or
                                // posting are ignored.
                                Sercos3Message newMessage = new Sercos3Message(message, Severity.Error, masterdevice.MetaObject.ObjectGuid, cc.Producer.lPositionId);
                                Sercos3Notification.AddMessage(masterdevice.MetaObject.ObjectGuid, newMessage);
                            }
                            catch { }
                        }

                        // Each consumer is checked on its own, so one saved entry can report
                        // several errors.
                        foreach (CCSetting cs in cc.Consumer)
                        {
                            bObjectExists = false;

                            if (ObjectMgr.ExistsObject(projectHandle, cs.ObjectGuid))
                            {
                                foreach (CrossCommunication cscc in ccList)
                                {
                                    if (cscc.ContainsConsumer(cs))
                                    {
                                        bObjectExists = true;
                                    }
                                }
                            }

                            if (!bObjectExists)
                            {
                                try
                                {
                                    message = string.Format(strings.ErrorCCConsumer, cs.stName, cs.IDN.ToString());
                                    Sercos3Message newMessage = new Sercos3Message(message, Severity.Error, masterdevice.MetaObject.ObjectGuid, cs.lPositionId);
                                    Sercos3Notification.AddMessage(masterdevice.MetaObject.ObjectGuid, newMessage);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Orders CC entries by a text key. The key is the producer name plus the IDN text when the
    /// producer name is set, else the first consumer's name plus its IDN text, else an empty
    /// string.
    /// </summary>
    class CCComparer : IComparer<CrossCommunication>
    {
        public int Compare(CrossCommunication x, CrossCommunication y)
        {
            string xName = string.Empty;
            string yName = string.Empty;

            if ((x.Consumer.Count > 0) && (x.Consumer[0].stName != null))
            {
                xName = x.Consumer[0].stName + x.Consumer[0].IDN.ToString();
            }

            if ((y.Consumer.Count > 0) && (y.Consumer[0].stName != null))
            {
                yName = y.Consumer[0].stName + y.Consumer[0].IDN.ToString();
            }

            // The producer key overwrites the consumer key built above, so the consumer matters
            // only when the producer name is null. For example, producer name A with IDN text X
            // gives the key AX, whatever the consumers hold.
            if (x.Producer.stName != null)
            {
                xName = x.Producer.stName + x.Producer.IDN.ToString();
            }

            if (y.Producer.stName != null)
            {
                yName = y.Producer.stName + y.Producer.IDN.ToString();
            }            

            // string.Compare uses the current culture, and an empty key sorts before any non-empty
            // key.
            return string.Compare(xName, yName);
        }
    }
}
