// file: J1939PGConfigHelper.cs
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using ParameterHelper = PELTELOR.ElreVia.DeviceEditorCANbus.ParameterHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Translates a list of J1939 parameter groups and their signals to and from a device
    /// connector's host parameter set, for either the transmit or the receive side as chosen at
    /// construction. LoadPGsFromConfig walks the parameter IDs of one side and rebuilds PgList from
    /// them. The caller may then edit PgList, and SavePGsToConfig writes it back in three steps: it
    /// captures the current IO mappings, removes parameters that no longer match a list entry, then
    /// creates or updates every parameter and section. Each group owns a fixed block of IDs, with
    /// its signals at fixed spacing inside that block. OnLocalDeviceChanged inverts every stored Tx
    /// scaling factor, so the stored values follow the rule that a local transmitting device stores
    /// the reciprocal.
    /// </summary>
    public class J1939PGConfigHelper
    {
        /// <summary>
        /// Chosen once in the constructor. It selects the Tx or Rx ID range, the Tx-only
        /// transmission-settings parameter, and several local-device special cases in all three
        /// methods.
        /// </summary>
        private bool _bTxPGs;

        /// <summary>
        /// Load clears and refills this list. Save writes entries by position: entry n goes to the
        /// n-th PG block, and the same holds for each signal's position in its SignalList.
        /// Reordering the list therefore moves data between ID blocks.
        /// </summary>
        public List<ConfigParameterGroup> PgList = new List<ConfigParameterGroup>();

        public J1939PGConfigHelper(bool bTxPGs)
        {
            _bTxPGs = bTxPGs;
        }

        /// <summary>
        /// Reads PGs in ID order until the first missing PG ID, so only a contiguous run starting
        /// at the first offline ID is loaded. A PG whose reading throws is dropped and the loop
        /// moves on to the next block.
        /// </summary>
        public void LoadPGsFromConfig(IConnector con)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;
            // Whether the connector's device counts as local changes which online layout an Rx PG
            // uses. It also decides whether Tx scaling factors are stored inverted.
            bool bLocalDevice = J1939Helper.IsLocalDevice(con.GetDeviceObject());
            // The list is cleared even when the parameter set cast fails, so a connector without
            // IParameterSet2 yields an empty list.
            PgList.Clear();

            // These are shared out-variables for every GetInteger call below. Each call overwrites
            // them before the matching Convert reads them.
            object values = null;
            TypeClass typeClass = default(TypeClass);

            if (ps != null)
            {
                // Each PG block starts PG_OFFSET IDs after the previous one. Inside a block, the
                // offline data sits at the base, the online data at base + 1, Tx transmission
                // settings at base + 2, and signals from base + PGSIGNAL_OFFSET.
                long lPGOffset = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;

                while (lPGOffset <= (_bTxPGs ? J1939Constants.LAST_TXPG_OFFLINE_ID : J1939Constants.LAST_RXPG_OFFLINE_ID))
                {
                    try
                    {
                        // A gap ends the scan. PGs after a missing block are never read, which
                        // matches how Save lays them out without gaps.
                        if (!ps.Contains(lPGOffset))
                        {
                            break;
                        }

                        ConfigParameterGroup cpg = new ConfigParameterGroup(_bTxPGs);

                        IParameter p = ps.GetParameter(lPGOffset);
                        // Name and description are stored in IEC double-byte string form and
                        // converted back to plain strings here. Save writes them with the matching
                        // GetDoubleByteString conversion.
                        cpg.sName = converter.GetDoubleByteString(p.SubElements[J1939Constants.PG_OFFLINE_NAME].Value);
                        cpg.sDescription = converter.GetDoubleByteString(p.SubElements[J1939Constants.PG_OFFLINE_DESC].Value);
                        ICustomItemList2 cil = p.CustomItems as ICustomItemList2;
                        // The PG counts as enabled purely by the presence of an EnablePG custom
                        // item on its offline parameter. Save adds or removes that item to match
                        // cpg.bEnabled.
                        cpg.bEnabled = cil.FindCustomItems("EnablePG").Length > 0 ? true : false;

                        // getting online data
                        p = ps.GetParameter(lPGOffset + 1);
                        // A missing online parameter leaves the PGN and length at their defaults
                        // instead of failing the PG.
                        if (p != null)
                        {
                            // An Rx PG on a local device uses the P2P online layout, which also
                            // carries a source address. Every other case uses the plain layout
                            // with only PGN and length, and Save picks the same type under the
                            // same condition.
                            if (!_bTxPGs && bLocalDevice)
                            {
                                converter.GetInteger(p.SubElements[J1939Constants.PG_P2PONLINE_PGN].Value, out values, out typeClass);
                                cpg.uiPGN = Convert.ToUInt32(values);
                                converter.GetInteger(p.SubElements[J1939Constants.PG_P2PONLINE_LENGTH].Value, out values, out typeClass);
                                cpg.usLength = Convert.ToUInt16(values);
                                converter.GetInteger(p.SubElements[J1939Constants.PG_P2PONLINE_SOURCEADDRESS].Value, out values, out typeClass);
                                cpg.SourceAddress = Convert.ToByte(values);
                            }
                            else
                            {
                                converter.GetInteger(p.SubElements[J1939Constants.PG_ONLINE_PGN].Value, out values, out typeClass);
                                cpg.uiPGN = Convert.ToUInt32(values);
                                converter.GetInteger(p.SubElements[J1939Constants.PG_ONLINE_LENGTH].Value, out values, out typeClass);
                                cpg.usLength = Convert.ToUInt16(values);
                            }
                        }

                        // getting transmission settings
                        if (_bTxPGs)
                        {
                            // The transmission-settings parameter exists only on the Tx side, so
                            // Rx PGs keep default priority and TxSettings.
                            p = ps.GetParameter(lPGOffset + 2);
                            if (p != null)
                            {
                                converter.GetInteger(p.SubElements[J1939Constants.PG_TRANSMISSION_PRIORITY].Value, out values, out typeClass);
                                cpg.byPriority = Convert.ToByte(values);
                                converter.GetInteger(p.SubElements[J1939Constants.PG_TRANSMISSION_TRANS_MODE].Value, out values, out typeClass);
                                // The transmission mode is stored as a byte and cast straight to
                                // the enum, so any byte value is accepted here.
                                cpg.TxSettings.eMode = (TransmissionMode)Convert.ToByte(values);
                                converter.GetInteger(p.SubElements[J1939Constants.PG_TRANSMISSION_CYCLETIMEFACTOR].Value, out values, out typeClass);
                                cpg.TxSettings.uiCycleTimeFactor = Convert.ToUInt32(values);
                                converter.GetInteger(p.SubElements[J1939Constants.PG_TRANSMISSION_DEST_ADDRESS].Value, out values, out typeClass);
                                cpg.TxSettings.byDestination = Convert.ToByte(values);
                            }
                        }

                        // Signals are read in steps of SIGNAL_OFFSET until the first missing ID or
                        // the end of the PG block at base + 4095. Per signal, offline data sits at
                        // +0, online at +1, conversion at +2 and the IO channel at +3.
                        long lSignalOffset = lPGOffset + J1939Constants.PGSIGNAL_OFFSET;
                        while (lSignalOffset <= lPGOffset + 4095)
                        {
                            if (!ps.Contains(lSignalOffset))
                            {
                                break;
                            }
                            ConfigSignal cs = new ConfigSignal();

                            p = ps.GetParameter(lSignalOffset);
                            converter.GetInteger(p.SubElements[J1939Constants.SIGNAL_OFFLINE_SPN].Value, out values, out typeClass);
                            cs.uiSPN = Convert.ToUInt32(values);
                            cs.sName = converter.GetDoubleByteString(p.SubElements[J1939Constants.SIGNAL_OFFLINE_SPNNAME].Value);
                            cs.sDescription = converter.GetDoubleByteString(p.SubElements[J1939Constants.SIGNAL_OFFLINE_DESC].Value);
                            cs.sUnit = converter.GetDoubleByteString(p.SubElements[J1939Constants.SIGNAL_OFFLINE_UNIT].Value);
                            double dvalue;
                            // If parsing fails, TryParse leaves dvalue at 0, so an unreadable
                            // minimum loads as 0. The same holds for the maximum below. The
                            // invariant culture matches the dot-decimal text Save writes.
                            Double.TryParse(p.SubElements[J1939Constants.SIGNAL_OFFLINE_MIN].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dvalue);
                            cs.dMin = dvalue;
                            Double.TryParse(p.SubElements[J1939Constants.SIGNAL_OFFLINE_MAX].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dvalue);
                            cs.dMax = dvalue;

                            p = ps.GetParameter(lSignalOffset + 1);
                            if (p != null)
                            {
                                converter.GetInteger(p.SubElements[J1939Constants.SIGNAL_ONLINE_BITSIZE].Value, out values, out typeClass);
                                cs.usBitSize = Convert.ToUInt16(values);
                                // The link carries the owning PG's PGN, read above, together with
                                // the signal's bit position. Without an online parameter, Link
                                // stays unset.
                                cs.Link = new DAOLayer.Signal.PGLink();
                                cs.Link.uiPGN = cpg.uiPGN;
                                converter.GetInteger(p.SubElements[J1939Constants.SIGNAL_ONLINE_BITPOS].Value, out values, out typeClass);
                                cs.Link.usBitPos = Convert.ToUInt16(values);
                            }

                            p = ps.GetParameter(lSignalOffset + 2);
                            // Conversion data is read only when the parameter at +2 has the 64-bit
                            // convert type, with its namespace prefix. A parameter of any other
                            // type there is ignored and the conversion fields keep their defaults.
                            if (p != null && (p as IParameter12).ParamType == J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_CONVERT64_PARAMS_TYPE)
                            {
                                // Whether conversion is on is taken from the parameter's Download
                                // flag, not from a sub-element. Save sets that flag to bEnabled &&
                                // cs.bEnableConversion.
                                cs.bEnableConversion = p.Download;
                                converter.GetInteger(p.SubElements[J1939Constants.SIGNAL_CONVERT_RAWDATATYPE].Value, out values, out typeClass);
                                cs.eDatatype = (J1939Datatype)Convert.ToByte(values);
                                byte byFlags = 0;
                                // A failed parse leaves byFlags at 0. That means no scaling or
                                // offset is read and the signal loads as little-endian.
                                Byte.TryParse(p.SubElements[J1939Constants.SIGNAL_CONVERT_FLAGS].Value, out byFlags);
                                // Either of the two low flag bits means scaling and offset are
                                // present. Save always writes both bits, for example 3, or 7 for a
                                // big-endian signal.
                                if ((byFlags & 3) != 0)
                                {
                                    UInt64 uiScale = 0;
                                    UInt64.TryParse(p.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value, out uiScale);
                                    // Scaling is stored as the raw IEEE 754 bits of the double,
                                    // written as an unsigned decimal string. For example, 1.0 is
                                    // stored as 4607182418800017408 and decodes back to 1.0 here.
                                    double dScale = BitConverter.Int64BitsToDouble((Int64)uiScale);
                                    // A local Tx device stores the reciprocal, so it is inverted
                                    // back here. For example, a stored 4.0 loads as 0.25. Zero is
                                    // left as is to avoid division by zero.
                                    if (bLocalDevice && _bTxPGs && dScale != 0)
                                    {
                                        dScale = 1 / dScale;
                                    }
                                    cs.dScaling = dScale;
                                    UInt64.TryParse(p.SubElements[J1939Constants.SIGNAL_CONVERT_OFFSET].Value, out uiScale);
                                    cs.dOffset = BitConverter.Int64BitsToDouble((Int64)uiScale);
                                }
                                // Bit 2 (value 4) holds the byte order. It is read even when the
                                // scaling bits are clear.
                                cs.bBigEndian = (byFlags & 4) != 0;
                            }

                            p = ps.GetParameter(lSignalOffset + 3);
                            if (p != null)
                            {
                                // Only the ID is remembered. A signal without an IO channel
                                // parameter keeps whatever default lCurIOChannelID has.
                                cs.lCurIOChannelID = lSignalOffset + 3;
                            }

                            cpg.SignalList.Add(cs);

                            // A PG is added only after all its signals are read. An exception in
                            // any signal discards the whole PG through the catch below.
                            lSignalOffset += J1939Constants.SIGNAL_OFFSET;
                        }
                        PgList.Add(cpg);

                    }
                    catch
                    { }

                    // The offset advances outside the try, so a failing PG does not stall the
                    // scan.
                    lPGOffset += J1939Constants.PG_OFFSET;
                }
            }
        }

        /// <summary>
        /// Saving has three steps whose order matters. Step 1 captures mappings from the IO channel
        /// parameters, step 2 removes every such parameter and any parameter left over, and step 3
        /// recreates them and restores the captured mappings. Nothing is written if the parameter
        /// set or its string table is missing.
        /// </summary>
        public void SavePGsToConfig(IConnector WritableCon, UniqueVariableCreator variableCreator)
        {
            IParameterSet2 ps = WritableCon.HostParameterSet as IParameterSet2;
            IStringTable stringtable = ps.StringTable;
            // This converter writes strings back in the same double-byte form that Load reads with
            // the from-IEC converter.
            IConverterToIEC3 converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ParseableReadable) as IConverterToIEC3;
            IParameter12 p = null;
            IStringRef strRef;
            IParameterSection3 sec;
            bool bLocalDevice = J1939Helper.IsLocalDevice(WritableCon.GetDeviceObject());
            const string SIGNAL_NAME_TEMPLATE = "Signal {0}: SPN {1}";
            const string PG_NAME_TEMPLATE = "PG {0}: PGN {1}";

            if (ps != null && stringtable != null)
            {
                // BeginUpdate is paired with EndUpdate in the finally block. The set is left in
                // update mode only while this method runs, even if an exception escapes.
                if (ps as IParameterSet5 != null)
                {
                    (ps as IParameterSet5).BeginUpdate();
                }

                try
                {

                    //1. get the current mapping
                    foreach (ConfigParameterGroup cpg in PgList)
                    {
                        foreach (ConfigSignal cs in cpg.SignalList)
                        {
                            // This must run before step 2, which removes every signal's IO channel
                            // parameter at +3. The mapping stored in cs.Mapping is what step 3
                            // later restores.
                            cs.ReadCurrentMapping(WritableCon);
                        }
                    }

                    // 2. remove obsolete entries
                    long lPGOffset = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                    uint PGCount = 0;
                    // Walks the blocks that exist now and pairs the n-th block with PgList[n].
                    // Blocks beyond the list's length get cpg == null, and their parameters are
                    // removed. This loop also stops at the first gap.
                    while (lPGOffset <= (_bTxPGs ? J1939Constants.LAST_TXPG_OFFLINE_ID : J1939Constants.LAST_RXPG_OFFLINE_ID))
                    {
                        ConfigParameterGroup cpg = null;
                        ChannelType ioType = ChannelType.None;

                        if (!ps.Contains(lPGOffset))
                        {
                            break;
                        }

                        // This is an index-in-range check. With 3 PGs in the list, counts 0 to 2
                        // get an entry and count 3 gets null.
                        if (PGCount + 1 <= PgList.Count)
                        {
                            cpg = PgList[(int)PGCount];
                        }

                        if (cpg != null)
                        {
                            p = ps.GetParameter(lPGOffset) as IParameter12;
                            sec = p.Section as IParameterSection3;
                            if (sec != null)
                            {
                                // The section label carries the list position and PGN, for example
                                // "PG 0: PGN 61444". A section is renamed only when its label
                                // differs, so unchanged PGs create no new string references.
                                string name = string.Format(PG_NAME_TEMPLATE, PGCount, cpg.uiPGN);
                                if (!sec.Name.Equals(name))
                                {
                                    strRef = stringtable.CreateStringRef(string.Empty, string.Empty, name);
                                    sec.SetName(strRef);
                                }
                            }

                            ioType = cpg.IoChannelType(bLocalDevice, _bTxPGs);
                        }

                        // An obsolete block loses its offline, online and transmission parameters.
                        // Its signals are removed by the inner loop below, because cs stays null
                        // when cpg is null.
                        if (cpg == null)
                        {
                            ps.RemoveParameter(lPGOffset);

                            if (ps.Contains(lPGOffset + 1))
                            {
                                ps.RemoveParameter(lPGOffset + 1);
                            }
                            if (ps.Contains(lPGOffset + 2))
                            {
                                ps.RemoveParameter(lPGOffset + 2);
                            }
                        }

                        uint SignalCount = 0;
                        long lSignalOffset = lPGOffset + J1939Constants.PGSIGNAL_OFFSET;
                        while (lSignalOffset <= lPGOffset + 4095)
                        {
                            ConfigSignal cs = null;

                            if (!ps.Contains(lSignalOffset))
                            {
                                break;
                            }

                            // The same index-in-range pairing, applied to the signals within a
                            // surviving PG. Extra stored signals beyond SignalList.Count are
                            // removed.
                            if (cpg != null && SignalCount + 1 <= cpg.SignalList.Count)
                            {
                                cs = cpg.SignalList[(int)SignalCount];
                            }

                            if (cs == null)
                            {
                                ps.RemoveParameter(lSignalOffset);

                                if (ps.Contains(lSignalOffset + 1))
                                {
                                    ps.RemoveParameter(lSignalOffset + 1);
                                }
                            }
                            else
                            {
                                p = ps.GetParameter(lSignalOffset) as IParameter12;
                                sec = p.Section as IParameterSection3;
                                if (sec != null)
                                {
                                    string name = string.Format(SIGNAL_NAME_TEMPLATE, SignalCount, cs.uiSPN);
                                    if (!sec.Name.Equals(name))
                                    {
                                        strRef = stringtable.CreateStringRef(string.Empty, string.Empty, name);
                                        sec.SetName(strRef);
                                    }
                                }
                            }

                            // The conversion parameter is kept only for a matched signal with
                            // conversion on. Step 3 still writes a conversion parameter for every
                            // signal in the list, creating one if it is missing.
                            if ((cs == null || !cs.bEnableConversion) && ps.Contains(lSignalOffset + 2))
                            {
                                ps.RemoveParameter(lSignalOffset + 2);
                            }

                            // The IO channel parameter is removed for every signal, matched or
                            // not. Step 3 re-adds it only where the PG has an IO channel type,
                            // with the mapping captured in step 1.
                            if (ps.Contains(lSignalOffset + 3))
                            {
                                ps.RemoveParameter(lSignalOffset + 3);
                            }

                            SignalCount++;
                            lSignalOffset += J1939Constants.SIGNAL_OFFSET;
                        }
                        PGCount++;
                        lPGOffset += J1939Constants.PG_OFFSET;
                    }

                    // 3. create all
                    IParameterSection2 topSection = ParameterHelper.GetOrCreateSection(ps, null, _bTxPGs ? "Tx PGs" : "Rx PGs");

                    IStringRef emptyRef = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                    int iEnabledPGs = 0;
                    lPGOffset = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                    // PGs are written to consecutive blocks in list order, starting at the first
                    // ID for the direction. This produces the gap-free layout that Load and step 2
                    // rely on.
                    foreach (ConfigParameterGroup cpg in PgList)
                    {
                        // bEnabled is the effective download state, while cpg.bEnabled stays the
                        // user's choice. The EnablePG item below follows cpg.bEnabled, so a PG
                        // disabled here still reloads as enabled.
                        bool bEnabled = cpg.bEnabled;
                        // On a device that is not local, every Rx PG and every P2P Tx PG is
                        // excluded from download and from the activated count.
                        if (bEnabled && !bLocalDevice)
                        {
                            if (_bTxPGs && cpg.Type == ParameterGroup.PGType.P2P)
                            {
                                // P2P Txs are ignored
                                bEnabled = false;
                            }
                            if (!_bTxPGs)
                            {
                                // Rxs are ignored
                                bEnabled = false;
                            }
                        }
                        if (bEnabled)
                        {
                            iEnabledPGs++;
                        }
                        // This is computed from the PG here. It decides below whether an IO
                        // section and IO channel parameters are created for its signals.
                        ChannelType ioType = cpg.IoChannelType(bLocalDevice, _bTxPGs);
                        string name = string.Format(PG_NAME_TEMPLATE, PgList.IndexOf(cpg), cpg.uiPGN);
                        // The section name matches the one step 2 renames to. A block that kept
                        // its position therefore finds its existing section.
                        IParameterSection2 sectionPG = ParameterHelper.GetOrCreateSection(ps, topSection, name);

                        string paramType = string.Empty;

                        // offline
                        if (ps.Contains(lPGOffset))
                        {
                            p = ps.GetParameter(lPGOffset) as IParameter12;
                            // Existing parameters keep their ID and values and are only moved into
                            // the current section if they sit elsewhere. New parameters are
                            // created directly in it.
                            if (p.Section != sectionPG)
                            {
                                p.MoveToSection(sectionPG);
                            }
                        }
                        else
                        {
                            strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "PG Offline Data");
                            paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_OFFLINE_PARAMS_TYPE;
                            p = ps.AddParameter(lPGOffset, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, paramType, sectionPG) as IParameter12;
                        }

                        ICustomItemList2 cil = p.CustomItems as ICustomItemList2;
                        int[] freemems = cil.FindCustomItems("EnablePG");
                        // Keeps exactly one EnablePG item when enabled and removes the first one
                        // found when disabled. Load tests only that at least one is present.
                        if (freemems.Length > 0 && !cpg.bEnabled)
                        {
                            cil.RemoveAt(freemems[0]);
                        }
                        else if (freemems.Length == 0 && cpg.bEnabled)
                        {
                            cil.Add("<EnablePG />", -1);
                        }

                        // Offline data is descriptive and never downloaded, whatever the enabled
                        // state.
                        p.SetDownload(false);
                        p.SubElements[J1939Constants.PG_OFFLINE_NAME].Value = converter.GetDoubleByteString(cpg.sName, true);
                        p.SubElements[J1939Constants.PG_OFFLINE_DESC].Value = converter.GetDoubleByteString(cpg.sDescription, true);

                        // online
                        if (ps.Contains(lPGOffset + 1))
                        {
                            p = ps.GetParameter(lPGOffset + 1) as IParameter12;
                            if (p.Section != sectionPG)
                            {
                                p.MoveToSection(sectionPG);
                            }
                        }
                        else
                        {
                            strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "PG Online Data");
                            // The online type must match the branch Load uses. Rx on a local
                            // device gets the P2P layout with a source address.
                            if (!_bTxPGs && bLocalDevice)
                            {
                                paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_P2PONLINE_PARAMS_TYPE;
                            }
                            else
                            {
                                paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_ONLINE_PARAMS_TYPE;
                            }
                            p = ps.AddParameter(lPGOffset + 1, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, paramType, sectionPG) as IParameter12;
                        }
                        // Online data is downloaded only for effectively enabled PGs.
                        p.SetDownload(bEnabled);
                        if (!_bTxPGs && bLocalDevice)
                        {
                            p.SubElements[J1939Constants.PG_P2PONLINE_PGN].Value = cpg.uiPGN.ToString();
                            p.SubElements[J1939Constants.PG_P2PONLINE_LENGTH].Value = cpg.usLength.ToString();
                            p.SubElements[J1939Constants.PG_P2PONLINE_SOURCEADDRESS].Value = cpg.SourceAddress.ToString();
                        }
                        else
                        {
                            p.SubElements[J1939Constants.PG_ONLINE_PGN].Value = cpg.uiPGN.ToString();
                            p.SubElements[J1939Constants.PG_ONLINE_LENGTH].Value = cpg.usLength.ToString();
                        }

                        // transmission settings
                        if (_bTxPGs)
                        {
                            if (ps.Contains(lPGOffset + 2))
                            {
                                p = ps.GetParameter(lPGOffset + 2) as IParameter12;
                                if (p.Section != sectionPG)
                                {
                                    p.MoveToSection(sectionPG);
                                }
                            }
                            else
                            {
                                strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "PG Transmission Settings");
                                paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_TRANSMISSION_TYPE;
                                p = ps.AddParameter(lPGOffset + 2, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, paramType, sectionPG) as IParameter12;
                            }
                            // Transmission settings go to the device only for an enabled PG on a
                            // local device. The values are still written so Load can read them
                            // back.
                            p.SetDownload(bLocalDevice && bEnabled);
                            p.SubElements[J1939Constants.PG_TRANSMISSION_PRIORITY].Value = cpg.byPriority.ToString();
                            p.SubElements[J1939Constants.PG_TRANSMISSION_TRANS_MODE].Value = ((byte)cpg.TxSettings.eMode).ToString();
                            p.SubElements[J1939Constants.PG_TRANSMISSION_CYCLETIMEFACTOR].Value = cpg.TxSettings.uiCycleTimeFactor.ToString();
                            p.SubElements[J1939Constants.PG_TRANSMISSION_DEST_ADDRESS].Value = cpg.TxSettings.byDestination.ToString();
                        }

                        // IOs
                        IParameterSection2 ioSection = null;
                        if (ioType != ChannelType.None)
                        {
                            // The IO section is a top-level section named after the PG, not nested
                            // under sectionPG, and is shared by all of this PG's IO channel
                            // parameters.
                            ioSection = ParameterHelper.GetOrCreateSection(ps, null, cpg.sName.ToString());
                        }

                        // signal group
                        IParameterSection2 sectionSignalGroup = ParameterHelper.GetOrCreateSection(ps, sectionPG, "Signals");

                        // signals
                        long lSignalOffset = lPGOffset + J1939Constants.PGSIGNAL_OFFSET;
                        foreach (ConfigSignal cs in cpg.SignalList)
                        {
                            // The label uses the signal's list position and SPN, for example
                            // "Signal 2: SPN 190", matching the template step 2 uses when
                            // renaming.
                            name = string.Format(SIGNAL_NAME_TEMPLATE, cpg.SignalList.IndexOf(cs), cs.uiSPN);
                            IParameterSection2 sectionSignal = ParameterHelper.GetOrCreateSection(ps, sectionSignalGroup, name, string.Empty);

                            //offline
                            if (ps.Contains(lSignalOffset))
                            {
                                p = ps.GetParameter(lSignalOffset) as IParameter12;
                                if (p.Section != sectionSignal)
                                {
                                    p.MoveToSection(sectionSignal);
                                }
                            }
                            else
                            {
                                strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "Signal Offline Data");
                                paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_OFFLINE_PARAMS_TYPE;
                                p = ps.AddParameter(lSignalOffset, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, paramType, sectionSignal) as IParameter12;
                            }
                            p.SetDownload(false);
                            p.SubElements[J1939Constants.SIGNAL_OFFLINE_SPN].Value = cs.uiSPN.ToString();
                            p.SubElements[J1939Constants.SIGNAL_OFFLINE_SPNNAME].Value = converter.GetDoubleByteString(cs.sName, true);
                            p.SubElements[J1939Constants.SIGNAL_OFFLINE_DESC].Value = converter.GetDoubleByteString(cs.sDescription, true);
                            p.SubElements[J1939Constants.SIGNAL_OFFLINE_UNIT].Value = converter.GetDoubleByteString(cs.sUnit, true);
                            // Commas are replaced with dots so a culture that uses a decimal comma
                            // still writes a dot. Load parses with the invariant culture, so the
                            // value reads back the same way under any culture.
                            p.SubElements[J1939Constants.SIGNAL_OFFLINE_MIN].Value = cs.dMin.ToString().Replace(',', '.');
                            // The same comma-to-dot replacement as for the minimum applies here.
                            p.SubElements[J1939Constants.SIGNAL_OFFLINE_MAX].Value = cs.dMax.ToString().Replace(',', '.');

                            // online
                            if (ps.Contains(lSignalOffset + 1))
                            {
                                p = ps.GetParameter(lSignalOffset + 1) as IParameter12;
                                if (p.Section != sectionSignal)
                                {
                                    p.MoveToSection(sectionSignal);
                                }
                            }
                            else
                            {
                                strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "Signal Online Data");
                                paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_ONLINE_PARAMS_TYPE;
                                p = ps.AddParameter(lSignalOffset + 1, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, paramType, sectionSignal) as IParameter12;
                            }
                            p.SetDownload(bEnabled);
                            p.SubElements[J1939Constants.SIGNAL_ONLINE_BITSIZE].Value = cs.usBitSize.ToString();
                            // cs.Link is read without a check. Load sets it only when an online
                            // parameter existed, so a signal built elsewhere must carry a Link.
                            p.SubElements[J1939Constants.SIGNAL_ONLINE_BITPOS].Value = cs.Link.usBitPos.ToString();

                            // conversion
                            if (ps.Contains(lSignalOffset + 2))
                            {
                                p = ps.GetParameter(lSignalOffset + 2) as IParameter12;
                                if (p.Section != sectionSignal)
                                {
                                    p.MoveToSection(sectionSignal);
                                }
                            }
                            else
                            {
                                strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "Convert Data");
                                paramType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_CONVERT64_PARAMS_TYPE;
                                p = ps.AddParameter(lSignalOffset + 2, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, paramType, sectionSignal) as IParameter12;
                            }
                            // The conversion parameter always exists after this, but it is
                            // downloaded only if the PG is effectively enabled and the signal's
                            // conversion is on. Load reads bEnableConversion back from this flag.
                            p.SetDownload(bEnabled && cs.bEnableConversion);

                            // The flags always carry both scaling bits, so Load always reads
                            // scaling and offset back. Bit 2 is added for big-endian, giving 7.
                            byte byFlags = 3;
                            if (cs.bBigEndian)
                            {
                                byFlags |= 4;
                            }
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_FLAGS].Value = byFlags.ToString();
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_RAWDATATYPE].Value = ((byte)cs.eDatatype).ToString();
                            double dScale = cs.dScaling;
                            // This mirrors Load. A local Tx device stores the reciprocal, so a
                            // scaling of 0.25 is stored as 4.0, and zero is stored unchanged.
                            if (bLocalDevice && _bTxPGs && dScale != 0)
                            {
                                dScale = 1 / dScale;
                            }
                            // The double's bit pattern is reinterpreted as unsigned and written as
                            // a decimal string. Load reverses this with Int64BitsToDouble.
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value = ((UInt64)BitConverter.DoubleToInt64Bits(dScale)).ToString();
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_OFFSET].Value = ((UInt64)BitConverter.DoubleToInt64Bits(cs.dOffset)).ToString();
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_PSIGVALUE].Value = "0";
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_DATATYPE].Value = ((byte)cs.IOChannelTypeClass).ToString();

                            if (ioType != ChannelType.None)
                            {
                                // Step 2 removed every IO channel parameter in the existing
                                // blocks, so this branch finds one only if it survived outside
                                // that walk.
                                if (ps.Contains(lSignalOffset + 3))
                                {
                                    p = ps.GetParameter(lSignalOffset + 3) as IParameter12;
                                }
                                else
                                {
                                    strRef = stringtable.CreateStringRef(string.Empty, string.Empty, cs.sName);
                                    // The IO channel takes the signal's name as its label, uses
                                    // ioType and the signal's data type, and goes into the PG's IO
                                    // section.
                                    p = ps.AddParameter(lSignalOffset + 3, strRef, emptyRef, AccessRight.Read, AccessRight.ReadWrite, ioType, cs.IOChannelDataType, ioSection) as IParameter12;
                                }

                                string romTypeUnit = string.Empty;
                                // The channel shows the signal's unit only when conversion is on.
                                // Otherwise the unit is cleared to the empty reference.
                                if (cs.bEnableConversion)
                                {
                                    romTypeUnit = cs.sUnit;
                                }
                                if (!romTypeUnit.Equals(p.Unit))
                                {
                                    if (string.IsNullOrEmpty(romTypeUnit))
                                    {
                                        strRef = emptyRef;
                                    }
                                    else
                                    {
                                        strRef = stringtable.CreateStringRef(string.Empty, string.Empty, romTypeUnit);
                                    }
                                    p.SetUnit(strRef);
                                }

                                // A mapping captured in step 1 is put back onto the recreated
                                // parameter. Otherwise a new global variable is created from the
                                // signal name, made unique by the shared variableCreator so two
                                // signals with the same name get distinct identifiers.
                                if (cs.Mapping != null)
                                {
                                    cs.Mapping.RestoreMappings(p);
                                }
                                else
                                {
                                    string sGlobalVarName = J1939Helper.BuildIecIdentifier(cs.sName);
                                    sGlobalVarName = variableCreator.CreateUniqueIdentifier(sGlobalVarName);
                                    p.IoMapping.VariableMappings.AddMapping(sGlobalVarName, true);
                                }

                                // Records the IO channel's ID on the signal. Signals of PGs
                                // without an IO channel type keep their previous value.
                                cs.lCurIOChannelID = lSignalOffset + 3;
                            }

                            lSignalOffset += J1939Constants.SIGNAL_OFFSET;
                        }

                        // Blocks are reserved in order even for disabled PGs, so list position and
                        // block ID stay aligned.
                        lPGOffset += J1939Constants.PG_OFFSET;
                    }

                    // update count
                    if (ps.Contains(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID))
                    {
                        p = ps.GetParameter(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID) as IParameter12;
                    }
                    else
                    {
                        strRef = stringtable.CreateStringRef(string.Empty, string.Empty, "Activated PGs");

                        // The count parameter is created read-only in both access rights under the
                        // top section, with the standard UDINT type.
                        p = ps.AddParameter(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID, strRef, emptyRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT", topSection) as IParameter12;
                    }
                    // This holds the number of effectively enabled PGs, after the non-local
                    // exclusions above, not the list length. It is always downloaded.
                    p.Value = iEnabledPGs.ToString();
                    p.SetDownload(true);

                }
                finally
                {
                    if (ps as IParameterSet5 != null)
                    {
                        (ps as IParameterSet5).EndUpdate();
                    }
                }

            }

        }

        /// <summary>
        /// Meant to run after a device's local state changes. It inverts every stored Tx scaling in
        /// place, so the values keep matching the reciprocal rule that Load and Save apply for
        /// local Tx devices. Rx PGs have no inversion and are left alone.
        /// </summary>
        public void OnLocalDeviceChanged(IConnector WritableCon)
        {
            if (!_bTxPGs)
            {
                return;
            }

            bool bLocalDevice = J1939Helper.IsLocalDevice(WritableCon.GetDeviceObject());
            IParameterSet2 ps = WritableCon.HostParameterSet as IParameterSet2;

            long lPGOffset = J1939Constants.FIRST_TXPG_OFFLINE_ID;

            if (ps != null)
            {
                while (lPGOffset <= J1939Constants.LAST_TXPG_OFFLINE_ID)
                {
                    // Walks the same gap-terminated Tx blocks and signal slots as Load. Only
                    // signals that have a conversion parameter at +2 are touched.
                    if (!ps.Contains(lPGOffset))
                    {
                        break;
                    }

                    long lSignalOffset = lPGOffset + J1939Constants.PGSIGNAL_OFFSET;
                    while (lSignalOffset <= lPGOffset + 4095)
                    {
                        if (!ps.Contains(lSignalOffset))
                        {
                            break;
                        }

                        if (ps.Contains(lSignalOffset + 2))
                        {
                            IParameter p = ps.GetParameter(lSignalOffset + 2);
                            UInt64 uiScale = 0;
                            UInt64.TryParse(p.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value, out uiScale);
                            // The stored bits are decoded, inverted and re-encoded. For example, a
                            // stored 2.0 becomes 0.5. A failed parse leaves the bits at 0, which
                            // decodes to 0.0.
                            double dScale = BitConverter.Int64BitsToDouble((Int64)uiScale);
                            dScale = 1 / dScale;
                            p.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value = ((UInt64)BitConverter.DoubleToInt64Bits(dScale)).ToString();
                        }

                        lSignalOffset += J1939Constants.SIGNAL_OFFSET;
                    }

                    lPGOffset += J1939Constants.PG_OFFSET;
                }
            }
        }
    }
}
