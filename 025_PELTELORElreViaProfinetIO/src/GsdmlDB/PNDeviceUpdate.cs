/*
 * Matches the result of a PROFINET network scan against a SQLite database of imported GSDML device
 * descriptions. CreateScanDevices opens one connection and one ScanDAO for the whole batch. For
 * each scanned slave, CreateScanSlave looks up the device description by vendor ID, device ID and
 * access-point ident number, regroups the identification data per slot, and then queries candidate
 * modules and submodules slot by slot. ScanDAO builds each of its SQL commands on first use and
 * reuses them on later calls, and the nested using blocks dispose it before the connection it
 * wraps is closed. The result is a tree of PNScanSlave, PNScanModule and PNScanSubmodule nodes,
 * each holding its matching database entries and linked upward through parent references.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;

using System.Data.SQLite;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{

    /// <summary>
    /// Query helper over the GSDML tables. It does not own the connection it is given: Dispose
    /// releases only the cached commands.
    /// </summary>
    class ScanDAO : IDisposable
    {
        internal SQLiteConnection con;
        /// <summary>
        /// Cached prepared commands, one per query. Each is null until its Find method first runs,
        /// and Dispose sets them back to null.
        /// </summary>
        private SQLiteCommand findDevdesc;
        private SQLiteCommand findModule;
        private SQLiteCommand findSubmodule;

        internal ScanDAO(SQLiteConnection con)
        {
            this.con = con;
        }


        /// <summary>
        /// Setting each field to null after disposing it means a later Find call on the same
        /// instance builds a fresh command rather than reusing a disposed one.
        /// </summary>
        public void Dispose()
        {
            if (findDevdesc != null)
            {
                findDevdesc.Dispose();
                findDevdesc = null;
            }
            if (findModule != null)
            {
                findModule.Dispose();
                findModule = null;
            }
            if (findSubmodule != null)
            {
                findSubmodule.Dispose();
                findSubmodule = null;
            }
        }

        /// <summary>
        /// Returns the newest matching device description: rows are sorted by gsdml.filedate
        /// descending and only the first row is read. Returns null when no GSDML with this vendor
        /// and device has an access point carrying moduleIdentNr.
        /// </summary>
        internal DevdescEntry FindDevdesc(UInt16 vendorID, UInt16 deviceID, UInt32 moduleIdentNr)
        {
            string sqlSelect =
                "SELECT d.devdescID, d.deviceVersion, gsdml.filename, d.gsdmlID, dap.dapID" +
                "    from gsdml, dap, devdesc d" +
                "    where gsdml.vendorID = :vendorID and gsdml.deviceID = :deviceID" +
                "          and gsdml.gsdmlID = dap.gsdmlID and dap.moduleIdentNr = :moduleIdentNr" +
                "          and gsdml.gsdmlID = d.gsdmlID and dap.dapID = d.dapID" +
                "    order by gsdml.filedate desc";

            // The command and its parameters are created only once per ScanDAO; later calls only
            // rebind the three values below.
            if (findDevdesc == null)
            {
                findDevdesc = new SQLiteCommand(this.con);
                findDevdesc.CommandText = sqlSelect;
                findDevdesc.Prepare();

                findDevdesc.Parameters.Add("vendorID", System.Data.DbType.UInt16);
                findDevdesc.Parameters.Add("deviceID", System.Data.DbType.UInt16);
                findDevdesc.Parameters.Add("moduleIdentNr", System.Data.DbType.UInt32);
            }

            findDevdesc.Parameters["vendorID"].Value = vendorID;
            findDevdesc.Parameters["deviceID"].Value = deviceID;
            findDevdesc.Parameters["moduleIdentNr"].Value = moduleIdentNr;

            DevdescEntry entry = null;
            SQLiteDataReader reader = findDevdesc.ExecuteReader();
            if (reader.Read())
            {
                entry = new DevdescEntry();
                entry.devdescID = reader.GetString(0);
                entry.deviceVersion = reader.GetString(1);
                entry.filename = reader.GetString(2);
                entry.gsdmlID = reader.GetInt32(3);
                entry.dapID = reader.GetString(4);
            }

            // Closing the reader frees the cached command so it can be executed again on the next
            // call.
            reader.Close();
            return entry;
        }

        /// <summary>
        /// Returns the modules with this ident number that are usable at the given access point,
        /// each with its built-in virtual submodules. A module is dropped when its allowed-slot
        /// list is non-empty and lacks the slot. If a kept module has the slot in its fixed-slot
        /// list, only that module is returned.
        /// </summary>
        internal List<ModuleEntry> FindModules(int gsdmlID, string dapID, UInt16 slot, UInt32 moduleIdentNr)
        {
            // The outer joins give one row per module/submodule pair, or a single row with null
            // submodule columns for a module with none. Ordering by moduleID keeps each module's
            // rows together, which the grouping loop below relies on.
            string sqlSelect =
                "select m.moduleID, ms.submoduleID, s.submoduleIdentNr, ms.subslot, use.AllowedInSubslots, use.UsedInSubslots, use.FixedInSubslots" +
                "    from module m, dap_useableModule use" +
                "    left outer join " +
                "      module_submodule ms " +
                "      on m.gsdmlID = ms.gsdmlID and m.moduleID = ms.moduleID" +
                "    left outer join submodule s " +
                "       on ms.gsdmlID = s.gsdmlID and ms.submoduleID = s.submoduleID" +
                "    where m.gsdmlID = :gsdmlID and m.moduleIdentNr = :moduleIdentNr" +
                "          and m.gsdmlID = use.gsdmlID and m.moduleID = use.moduleID and use.dapID = :dapID" +
                "    order by m.moduleID";

            if (findModule == null)
            {
                findModule = new SQLiteCommand(this.con);
                findModule.CommandText = sqlSelect;
                findModule.Prepare();

                findModule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
                findModule.Parameters.Add("dapID", System.Data.DbType.String);
                findModule.Parameters.Add("moduleIdentNr", System.Data.DbType.UInt32);
            }

            findModule.Parameters["gsdmlID"].Value = gsdmlID;
            findModule.Parameters["dapID"].Value = dapID;
            findModule.Parameters["moduleIdentNr"].Value = moduleIdentNr;

            SQLiteDataReader reader = findModule.ExecuteReader();

            List<ModuleEntry> entries = new List<ModuleEntry>();
            ModuleEntry entry = null;

            while (reader.Read())
            {
                string moduleID = reader.GetString(0);
                // A new entry starts whenever moduleID changes. For example, rows (M1,S1),
                // (M1,S2), (M2,null) give two entries: M1 with two virtual submodules and M2 with
                // none.
                if ((entry == null) || (entry.moduleID != moduleID))
                {
                    entry = new ModuleEntry();
                    entry.moduleIdentNr = moduleIdentNr;
                    entry.moduleID = moduleID;

                    if (!reader.IsDBNull(1))
                    {
                        VirtualSubmoduleEntry ventry = new VirtualSubmoduleEntry();
                        ventry.submoduleID = reader.GetString(1);
                        // The ident number is read as a 64-bit integer and narrowed, so values
                        // above Int32.MaxValue survive.
                        ventry.submoduleIdentNr = (UInt32)reader.GetInt64(2);
                        ventry.subslot = (UInt16)reader.GetInt32(3);
                        entry.virtualSubmodules.Add(ventry);
                    }

                    // The slot-list columns are taken from the first row of each module only. A
                    // null column becomes an empty string, which gives an empty list.
                    string allowedInSubslots = string.Empty;
                    if (!reader.IsDBNull(4))
                    {
                        allowedInSubslots = reader.GetString(4);
                    }

                    string usedInSubslots = string.Empty;
                    if (!reader.IsDBNull(5))
                    {
                        usedInSubslots = reader.GetString(5);
                    }

                    string fixedInSubslots = string.Empty;
                    if (!reader.IsDBNull(6))
                    {
                        fixedInSubslots = reader.GetString(6);
                    }

                    entry.allowedSlots = RecordDataEditor.ValueList<ushort>.Create(allowedInSubslots, TypeCode.UInt16);
                    entry.usedSlots = RecordDataEditor.ValueList<ushort>.Create(usedInSubslots, TypeCode.UInt16);
                    entry.fixedSlots = RecordDataEditor.ValueList<ushort>.Create(fixedInSubslots, TypeCode.UInt16);

                    // An empty allowed list places no restriction on the slot. Otherwise the
                    // module is kept only if the slot is listed; for example, allowed {1,2} with
                    // slot 3 drops the module.
                    if (entry.allowedSlots.Items.Count > 0)
                    {
                        if (entry.allowedSlots.Contains(slot))
                        {
                            entries.Add(entry);
                        }
                    }
                    else
                    {
                        entries.Add(entry);
                    }
                }
                else
                {
                    // Later rows of the same module only add submodules. Whether the module was
                    // kept was already decided on its first row, so a dropped module's submodules
                    // go to an entry that is not in the list.
                    if (!reader.IsDBNull(1))
                    {
                        VirtualSubmoduleEntry ventry = new VirtualSubmoduleEntry();
                        ventry.submoduleID = reader.GetString(1);
                        ventry.submoduleIdentNr = (UInt32)reader.GetInt64(2);
                        ventry.subslot = (UInt16)reader.GetInt32(3);
                        entry.virtualSubmodules.Add(ventry);
                    }
                }
            }

            reader.Close();

            // Only kept entries are checked. The first one whose fixed-slot list contains the slot
            // is returned alone, replacing all other candidates.
            foreach (ModuleEntry e in entries)
            {
                if (e.fixedSlots.Items.Count > 0)
                {
                    if (e.fixedSlots.Contains(slot))
                    {
                        List<ModuleEntry> _fe = new List<ModuleEntry>();
                        _fe.Add(e);
                        return _fe;
                    }
                }
            }            


            return entries;
        }

        /// <summary>
        /// Returns the submodules with this ident number that the module lists as usable, filtered
        /// by subslot with the same allowed/fixed rules as FindModules. Each row becomes its own
        /// entry, since no grouping is needed.
        /// </summary>
        internal List<SubmoduleEntry> FindSubmodules(int gsdmlID, string moduleID, UInt16 subslot, UInt32 submoduleIdentNr)
        {
            string sqlSelect =
                "select  use.gsdmlID, use.moduleID, use.submoduleID,  s.submoduleIdentNr, use.AllowedInSubslots, use.UsedInSubslots, use.FixedInSubslots" +
                "    from submodule s, module_useableSubmodule use" +
                "    where use.gsdmlID = :gsdmlID and use.moduleID = :moduleID" +
                "       and use.gsdmlID = s.gsdmlID and s.submoduleID = use.submoduleID and s.submoduleIdentNr = :submoduleIdentNr";

            if (findSubmodule == null)
            {
                findSubmodule = new SQLiteCommand(this.con);
                findSubmodule.CommandText = sqlSelect;
                findSubmodule.Prepare();

                findSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
                findSubmodule.Parameters.Add("moduleID", System.Data.DbType.String);
                findSubmodule.Parameters.Add("submoduleIdentNr", System.Data.DbType.UInt32);
            }

            findSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
            findSubmodule.Parameters["moduleID"].Value = moduleID;
            findSubmodule.Parameters["submoduleIdentNr"].Value = submoduleIdentNr;

            List<SubmoduleEntry> entries = new List<SubmoduleEntry>();
            SQLiteDataReader reader = findSubmodule.ExecuteReader();

            SubmoduleEntry fentry = null;

            while (reader.Read())
            {
                int _gsdmlID = reader.GetInt32(0);
                string _moduleID = reader.GetString(1);

                SubmoduleEntry entry = new SubmoduleEntry();
                entry.submoduleID = reader.GetString(2);
                entry.submoduleIdentNr = (UInt32)reader.GetInt64(3);

                string allowedInSubslots = string.Empty;
                if (!reader.IsDBNull(4))
                {
                    allowedInSubslots = reader.GetString(4);
                }

                string fixedInSubslots = string.Empty;
                if (!reader.IsDBNull(6))
                {
                    fixedInSubslots = reader.GetString(6);
                }

                RecordDataEditor.ValueList<ushort> allowedSlots = RecordDataEditor.ValueList<ushort>.Create(allowedInSubslots, TypeCode.UInt16);
                RecordDataEditor.ValueList<ushort> fixedSlots = RecordDataEditor.ValueList<ushort>.Create(fixedInSubslots, TypeCode.UInt16);

                // A fixed match is held aside rather than added to the list. If several rows match
                // as fixed, the last one read wins.
                if ((fixedSlots.Items.Count > 0) && (fixedSlots.Contains(subslot)))
                {
                    fentry = entry;
                }
                else if (allowedSlots.Items.Count > 0)
                {
                    if (allowedSlots.Contains(subslot))
                    {
                        entries.Add(entry);
                    }
                }
                else
                {
                    entries.Add(entry);
                }

                
            }

            reader.Close();

            // Any fixed match replaces the whole allowed list in the result.
            if (fentry != null)
            {
                List<SubmoduleEntry> fixedEntries = new List<SubmoduleEntry>();
                fixedEntries.Add(fentry);
                return fixedEntries;
            }

            return entries;
        }





    }

    class ScanDevice
    {
        /// <summary>
        /// Produces one PNScanSlave per scanned slave, in input order. The single connection and
        /// ScanDAO are shared across all slaves so the prepared commands are reused.
        /// </summary>
        internal static List<PNScanSlave> CreateScanDevices(List<PNScanInfo> scannedSlaves, IDeviceRepository devs)
        {
            List<PNScanSlave> pnScanDevs = new List<PNScanSlave>();

            Stopwatch w = new Stopwatch();
            w.Start();

            GsdmlData gDB = GsdmlData.CreateInstance();
            using (SQLiteConnection conn = gDB.OpenConnection())
            {
                using (ScanDAO repos = new ScanDAO(conn))
                {
                    foreach (PNScanInfo scanInfo in scannedSlaves)
                    {
                        PNScanSlave r = ScanDevice.CreateScanSlave(devs, repos, scanInfo);
                        pnScanDevs.Add(r);
                    }
                }
            }

            w.Stop();

            return pnScanDevs;
        }
        /// <summary>
        /// Builds the scan node for one slave. Without an ident number, only scanInfo is set. When
        /// no device description matches, only the slot 0 identification is kept. As a side effect,
        /// it also stores the resolved device object and its module descriptions on scanInfo.
        /// </summary>
        internal static PNScanSlave CreateScanSlave(IDeviceRepository devs, ScanDAO repos, PNScanInfo scanInfo)
        {
            PNScanSlave result = new PNScanSlave();
            result.scanInfo = scanInfo;

            if (scanInfo.hasIdentNr)
            {
                DevdescEntry entry = repos.FindDevdesc((UInt16)scanInfo.iVendorId, (UInt16)scanInfo.iProductID, scanInfo.IdentNr);
                if (entry != null)
                {
                    result.devdesc = entry;

                    // The description found in the database is resolved to a device object through
                    // the repository. If that yields null, module descriptions are not looked up,
                    // but slot matching still uses the database entry.
                    IDeviceIdentification devIdentification = devs.CreateDeviceIdentification(81, entry.devdescID, entry.deviceVersion);
                    scanInfo.Devdesc = devs.GetDevice(devIdentification);
                    if (scanInfo.Devdesc != null)
                    {
                        scanInfo.moduleDevdescs = ScanResult.FindModules(devs, scanInfo.Devdesc);
                    }

                    if (scanInfo.IdentData != null)
                    {
                        List<SlotIdentEx> slotIdents = ReorgIdentData(scanInfo);

                        foreach (SlotIdentEx si in slotIdents)
                        {
                            // Slot 0 holds the device access point, so its identification is
                            // attached to the slave itself rather than becoming a module.
                            if (si.slot == 0)
                            {
                                result.slotIdent = si;
                            }
                            else
                            {

                                PNScanModule module = new PNScanModule();
                                module.parent = result;
                                module.slotIdent = si;
                                result.modules.Add(module);


                                // Candidates come from the database by slot and module ident
                                // number. They are then narrowed to those whose built-in
                                // submodules agree with what the device reported.
                                List<ModuleEntry> modEntries = repos.FindModules(entry.gsdmlID, entry.dapID, si.slot, si.moduleIdentNr);
                                List<ModuleEntry> matchingModules = new List<ModuleEntry>();
                                foreach (ModuleEntry me in modEntries)
                                {
                                    if (CheckMatchSubmodules(si, me))
                                    {
                                        matchingModules.Add(me);
                                    }
                                }

                                module.matchingModules = matchingModules;
                                if (matchingModules.Count > 0)
                                {
                                    // Only the first matching module is used for the submodule
                                    // lookups; all matches stay in matchingModules.
                                    ModuleEntry okModule = matchingModules[0];
                                    // Iteration starts after the module's built-in submodules,
                                    // which CheckMatchSubmodules already matched to the first
                                    // subslots. For example, a module with one virtual submodule
                                    // in a slot reporting three subslots yields submodule nodes
                                    // for indexes 1 and 2.
                                    for (int i = okModule.virtualSubmodules.Count; i < si.subslots.Count; i++)
                                    {



                                        SubslotIdentEx ssi = si.subslots[i];
                                        // Subslots 0x8000 and above, which PROFINET uses for
                                        // interface and port submodules, get no submodule node.
                                        if (ssi.subslot < 0x8000)
                                        {
                                            PNScanSubmodule submodule = new PNScanSubmodule();
                                            submodule.parent = module;
                                            submodule.subslotIdent = si.subslots[i];
                                            module.submodules.Add(submodule);

                                            List<SubmoduleEntry> smEntries = repos.FindSubmodules(entry.gsdmlID, okModule.moduleID, ssi.subslot, ssi.submoduleIdentNr);
                                            submodule.matchingSubmodules = smEntries;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (scanInfo.IdentData != null)
                    {
                        List<SlotIdentEx> slotIdents = ReorgIdentData(scanInfo);
                        foreach (SlotIdentEx si in slotIdents)
                        {
                            if (si.slot == 0)
                            {
                                result.slotIdent = si;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True when the slot reports at least as many subslots as the module has virtual
        /// submodules, and the first ones match them pairwise in both ident number and subslot
        /// number. This relies on the subslots being sorted by ReorgIdentData. A module without
        /// virtual submodules always matches.
        /// </summary>
        private static bool CheckMatchSubmodules(SlotIdentEx slotIdent, ModuleEntry module)
        {
            if (slotIdent.subslots.Count >= module.virtualSubmodules.Count)
            {
                int i = 0;
                foreach (VirtualSubmoduleEntry vs in module.virtualSubmodules)
                {
                    if ((vs.submoduleIdentNr != slotIdent.subslots[i].submoduleIdentNr) || (vs.subslot != slotIdent.subslots[i].subslot))
                    {
                        return false;
                    }
                    i++;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Merges the per-API identification into one entry per slot number, so a slot that appears
        /// under several APIs combines its subslots. The module ident number comes from the first
        /// API seen. The SortedDictionary returns slots in ascending order, and subslots are
        /// re-sorted after each merge.
        /// </summary>
        private static List<SlotIdentEx> ReorgIdentData(PNScanInfo scanInfo)
        {
            SortedDictionary<UInt16, SlotIdentEx> slots = new SortedDictionary<UInt16, SlotIdentEx>();

            foreach (PNStructures.RealIdentificationData.APIIdent apiIdent in scanInfo.IdentData.APIs)
            {
                foreach (PNStructures.RealIdentificationData.SlotIdent slotIdent in apiIdent.slots)
                {
                    SlotIdentEx slotEx = null;
                    if (!slots.TryGetValue(slotIdent.slot, out slotEx))
                    {
                        slotEx = new SlotIdentEx(slotIdent.slot, slotIdent.moduleIdentNr);
                        slots[slotIdent.slot] = slotEx;
                    }

                    foreach (PNStructures.RealIdentificationData.SubslotIdent subslotIdent in slotIdent.subslots)
                    {
                        slotEx.subslots.Add(new SubslotIdentEx(subslotIdent.subslot, subslotIdent.submoduleIdentNr, apiIdent.api));
                    }
                    slotEx.subslots.Sort(SubslotIdentEx.CompareSubslot);
                }
            }

            List<SlotIdentEx> result = new List<SlotIdentEx>(slots.Values);

            return result;
        }




    }

    /// <summary>
    /// Root node of the scan tree. GetModule and GetSubmodule return null so callers of
    /// IPNScanDevice can tell which level a node is.
    /// </summary>
    class PNScanSlave : IPNScanDevice
    {
        internal PNScanInfo scanInfo;
        internal SlotIdentEx slotIdent;
        internal DevdescEntry devdesc;

        internal List<PNScanModule> modules = new List<PNScanModule>();

        public PNScanSlave GetSlave()
        {
            return this;
        }

        public PNScanModule GetModule()
        {
            return null;
        }

        public PNScanSubmodule GetSubmodule()
        {
            return null;
        }
    }

    /// <summary>
    /// Scan node for one occupied slot other than 0. matchingModules holds every database module
    /// that fits the reported identification.
    /// </summary>
    class PNScanModule : IPNScanDevice
    {
        internal PNScanSlave parent;
        internal SlotIdentEx slotIdent;

        internal List<ModuleEntry> matchingModules = new List<ModuleEntry>();
        internal List<PNScanSubmodule> submodules = new List<PNScanSubmodule>();

        public PNScanSlave GetSlave()
        {
            return parent;
        }

        public PNScanModule GetModule()
        {
            return this;
        }

        public PNScanSubmodule GetSubmodule()
        {
            return null;
        }
    }

    /// <summary>
    /// Scan node for one pluggable subslot below 0x8000. matchingSubmodules is the filtered result
    /// of FindSubmodules.
    /// </summary>
    class PNScanSubmodule : IPNScanDevice
    {
        internal PNScanModule parent;
        internal SubslotIdentEx subslotIdent;

        internal List<SubmoduleEntry> matchingSubmodules = new List<SubmoduleEntry>();

        /// <summary>
        /// Reaches the slave through the parent module, so parent must be set before this is
        /// called.
        /// </summary>
        public PNScanSlave GetSlave()
        {
            return GetModule().parent;
        }

        public PNScanModule GetModule()
        {
            return parent;
        }

        public PNScanSubmodule GetSubmodule()
        {
            return this;
        }
    }

    /// <summary>
    /// Identification of one slot after ReorgIdentData has merged it across APIs; subslots are kept
    /// sorted by subslot number.
    /// </summary>
    class SlotIdentEx
    {
        internal UInt32 moduleIdentNr;
        internal UInt16 slot;
        internal List<SubslotIdentEx> subslots = new List<SubslotIdentEx>();

        internal SlotIdentEx(UInt16 slot, UInt32 moduleIdentNr)
        {
            this.slot = slot;
            this.moduleIdentNr = moduleIdentNr;
        }
    }

    class SubslotIdentEx
    {
        internal ushort subslot;
        internal uint submoduleIdentNr;


        internal SubslotIdentEx(UInt16 subslot, UInt32 submoduleIdentNr, UInt32 api)
        {
            this.subslot = subslot;
            this.submoduleIdentNr = submoduleIdentNr;
        }

        /// <summary>
        /// Orders subslots by ascending subslot number for List.Sort.
        /// </summary>
        internal static int CompareSubslot(SubslotIdentEx s1, SubslotIdentEx s2)
        {
            return s1.subslot.CompareTo(s2.subslot);
        }

    }

}
