/*
 * Keeps a SQLite database that links installed device descriptions to the GSDML files they were
 * imported from. CreateInstance builds the one shared object in a fixed order: Init resolves the
 * database path and, if the file is missing, creates it and applies the schema. UpdateGsdmlDB then
 * registers each installed description of type 81 through Install. DeleteUnused finally removes
 * gsdml rows that no devdesc row references. Every connection comes from OpenConnection, which
 * relies on the path set by Init, so Init must run first.
 */
using System;
using System.Data.SQLite;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Data;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
    /// <summary>
    /// Manage the database file containing the GSD(ML) documents
    /// </summary>
    internal class GsdmlData
    {
        /// <summary>
        /// Orders descriptions by identification type, then id, then version, all ascending; the
        /// first comparison that is not zero decides. For example, with equal types and ids "A" and
        /// "B" the result is negative whatever the versions are.
        /// </summary>
        private class DevdescComp : IComparer<IDeviceDescription>
        {
            public int Compare(IDeviceDescription dx, IDeviceDescription dy)
            {
                IDeviceIdentification idx = dx.DeviceIdentification;
                IDeviceIdentification idy = dy.DeviceIdentification;

                int c = idx.Type.CompareTo(idy.Type);
                if (c == 0)
                {
                    c = idx.Id.CompareTo(idy.Id);
                    if (c == 0)
                        return idx.Version.CompareTo(idy.Version);
                    else
                        return c;
                }
                else
                    return c;
            }
        }

        /// <summary>
        /// Set only after Init, UpdateGsdmlDB and DeleteUnused have all returned, so if any of them
        /// throws, instance stays null and the next CreateInstance call starts over.
        /// </summary>
        private static GsdmlData instance;
        /// <summary>
        /// Filled by Init and read by every OpenConnection call.
        /// </summary>
        private string path;

        private GsdmlData()
        {
        }

        public void Init()
        {
            this.path = GetDatabaseFile();
            if (!File.Exists(this.path))
            {
                //Create the database file
                string dir = Path.GetDirectoryName(this.path);
                if (!File.Exists(dir))
                    Directory.CreateDirectory(dir);
                // The empty file has to exist before opening, because CreateConnection sets
                // FailIfMissing and the open would fail otherwise.
                SQLiteConnection.CreateFile(path);

                using (SQLiteConnection con = OpenConnection())
                {
                    // The schema script runs inside one transaction, so a failing statement rolls
                    // back the statements before it.
                    using (SQLiteTransaction transaction = con.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (SQLiteCommand cmd = con.CreateCommand())
                        {
                            try
                            {
                                string update;
                                update = DB.schema;
                                cmd.CommandText = update;
                                cmd.ExecuteNonQuery();
                                transaction.Commit();   // commit the update of the data structures
                            }
                            catch (Exception ex)
                            {
                                transaction.Rollback(); // rollback the data structure update
                                throw ex;
                            }
                        }
                    }
                }
            }
        }

        internal static GsdmlData CreateInstance()
        {
            if (instance == null)
            {
                GsdmlData data = new GsdmlData();
                data.Init();
                // Registration runs before DeleteUnused so that gsdml rows still referenced by the
                // refreshed devdesc rows are kept.
                data.UpdateGsdmlDB();
                data.DeleteUnused();
                instance = data;
            }
            return instance;
        }

        /// <summary>
        /// GSD(ML) files of all installed device descriptions are registered in the database
        /// </summary>
        private void UpdateGsdmlDB()
        {
            int nr = 0;
            List<IDeviceDescription> l = new List<IDeviceDescription>();
            // If the repository service is not available, the list stays empty and nothing is
            // registered.
            IDeviceRepository repo = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName) as IDeviceRepository;
            if (repo != null)
            {
                IDeviceCollection c = repo.GetAllDevices();
                foreach (IDeviceDescription devdesc in c)
                {
                    if (devdesc.DeviceIdentification.Type == 81)
                    {
                        nr++;
                        l.Add(devdesc);
                    }
                }
            }

            // One connection serves all installs, and each Install call opens and closes its own
            // transaction on it.
            using (SQLiteConnection con = OpenConnection())
            {
                foreach (IDeviceDescription devdesc in l)
                {
                    // A failing description is skipped so the rest still get registered; Install
                    // has already rolled back its transaction before rethrowing.
                    try
                    {
                        Install(con, devdesc);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the type is not 81, DeviceInfo is null, or SplitDevdescID cannot split
        /// the id into vendor, device and access point parts. Otherwise it parses the first two
        /// parts as hex and passes all three on.
        /// </summary>
        internal DevdescEntry Install(SQLiteConnection con, IDeviceDescription devdesc)
        {
            IDeviceIdentification id = devdesc.DeviceIdentification;
            if (id.Type == 81)
                if (devdesc.DeviceInfo != null)
                {
                    string v = string.Empty;
                    string d = string.Empty;
                    string ap = string.Empty;
                    if (ScanDialogController.SplitDevdescID(id.Id, ref v, ref d, ref ap))
                    {
                        ushort vendorID = Primitives.ReadUInt16Hex(v);
                        ushort deviceID = Primitives.ReadUInt16Hex(d);
                        DevdescEntry entry = Install(con, devdesc, vendorID, deviceID, ap);
                        return entry;
                    }
                }
            return null;
        }

        /// <summary>
        /// Both lookups run before the transaction starts. The outcome depends on whether a DAP row
        /// already matches this exact file and whether the description already has a devdesc row.
        /// Returns the new devdesc row, or null when nothing had to change.
        /// </summary>
        internal DevdescEntry Install(SQLiteConnection con, IDeviceDescription devdesc, ushort vendorID, ushort deviceID, string dapID)
        {
            IDeviceIdentification id = devdesc.DeviceIdentification;
            IRepositoryFileReference2 fRef = devdesc.DeviceInfo.AdditionalFiles[GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION] as IRepositoryFileReference2;
            if (fRef != null)
            {
                string fPath = fRef.GetFilePath;
                if (File.Exists(fPath))
                {
                    string filename = Path.GetFileName(fPath);
                    DateTime filedate = File.GetLastWriteTimeUtc(fPath);
                    using (DevdescDAO devdescDAO = new DevdescDAO(con))
                    {
                        using (ImportDAO importDAO = new ImportDAO(con))
                        {
                            DevdescEntry devdescEntry = devdescDAO.FindDevdesc(id.Id, id.Version);
                            // A match requires vendor, device, DAP id, file name and last write
                            // time (UTC) to agree, so a file that was touched again counts as new.
                            DapEntry dapEntry = devdescDAO.FindDAP(vendorID, deviceID, dapID, filename, filedate);

                            using (SQLiteTransaction transaction = con.BeginTransaction(IsolationLevel.Serializable))
                            {
                                try
                                {
                                    DevdescEntry result = null;
                                    // No row matches this file version: the file is parsed and
                                    // imported, and any old devdesc row is replaced so it points
                                    // at the new gsdml id. The old gsdml row is left for
                                    // DeleteUnused to remove.
                                    if (dapEntry == null)
                                    {
                                        ISO15745Profile gsd = GsdmlBuffer.LoadGsdmlFile(fRef);
                                        int gsdmlID = importDAO.ImportGSDML(filename, filedate, gsd);

                                        if (devdescEntry != null)
                                            devdescDAO.DeleteDevdesc(devdescEntry);

                                        result = devdescDAO.InsertDevdesc(id.Id, id.Version, gsdmlID, dapID);
                                    }
                                    else if (devdescEntry != null)
                                    {
                                        // The file is known and the description is registered. The
                                        // row is only rebuilt when its stored file date differs;
                                        // otherwise result stays null.
                                        if (devdescEntry.fileDate != filedate)
                                        {
                                            devdescDAO.DeleteDevdesc(devdescEntry);
                                            result = devdescDAO.InsertDevdesc(id.Id, id.Version, dapEntry.gsdmlID, dapEntry.dapID);
                                        }
                                    }
                                    else
                                    {
                                        //device description file not entried in database, maybe the application database is not in synch with GSD files
                                        result = devdescDAO.InsertDevdesc(id.Id, id.Version, dapEntry.gsdmlID, dapEntry.dapID);
                                    }
                                    // The commit runs even when no change was made, which ends the
                                    // transaction.
                                    transaction.Commit();
                                    return result;
                                }
                                catch (Exception ex)
                                {
                                    transaction.Rollback();
                                    throw ex;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when the native description has no file reference or the referenced file
            // does not exist.
            return null;
        }

        /// <summary>
        /// Returns the number of gsdml rows deleted. They are the ones that no devdesc row points
        /// to, such as files replaced during UpdateGsdmlDB.
        /// </summary>
        private int DeleteUnused()
        {
            using (SQLiteConnection con = OpenConnection())
            {
                SQLiteCommand cmd = new SQLiteCommand(con);
                cmd.CommandText = "delete from gsdml " +
                                  "where not exists (select * from devdesc " +
                                                    " where gsdml.gsdmlID = devdesc.gsdmlID)";
                cmd.Prepare();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The caller owns the returned open connection and must dispose it.
        /// </summary>
        public SQLiteConnection OpenConnection()
        {
            SQLiteConnection connection = CreateConnection(path);
            connection.Open();
            return connection;
        }

        private static SQLiteConnection CreateConnection(String sDatabasePath)
        {
            SQLiteConnection con = new SQLiteConnection();
            SQLiteConnectionStringBuilder scsb = new SQLiteConnectionStringBuilder();
            scsb.DataSource = sDatabasePath;    // Database(file)
            // With pooling on, disposing a connection hands it back to the pool, so the frequent
            // OpenConnection calls can reuse connections.
            scsb.Pooling = true;                // Use Pooling (Default:FALSE)
            scsb.FailIfMissing = true;          // Fail if the database file does not exist
            scsb.ForeignKeys = true;            // Foreign Keys IN SQLite, Need SQLite version greater than 3.6.19.
            // if don not have a version under SQLite 3.6.19 without 
            // support for foreign keys, references anonymously ignored.
            con.ConnectionString = scsb.ConnectionString;
            return con;
        }

        /// <summary>
        /// Looks in Settings/RepositoryLocations.ini under the root folder. It reads the section
        /// named after the active profile, or "Default" if that section is missing, and returns its
        /// GSDML_DB value unchanged. For example, if the profile section is missing and "Default"
        /// has no GSDML_DB entry, the result is gsdmlDB.sqlite directly in the root folder.
        /// </summary>
        public static string GetDatabaseFile()
        {
            string root = string.Empty;
            root = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            string rlPath = Path.Combine(root, "RepositoryLocations.ini");
            if (File.Exists(rlPath))
            {
                IniFile ini = new IniFile();
                ini.Load(rlPath);
                string profileName = ComponentManager.Singleton.ActiveProfileName;
                IniSection profileSection = ini.ReadSection(profileName);
                if (profileSection == null)
                    profileSection = ini.ReadSection("Default");
                if (profileSection != null)
                {
                    IniSectionEntry entry = profileSection.GetSectionEntry("GSDML_DB");
                    if (entry != null)
                    {
                        return entry.GetValue();
                    }
                }
            }
            root = ComponentManager.Singleton.RootFolder;
            string dbPath = Path.Combine(root, "gsdmlDB.sqlite");
            return dbPath;
        }
    }

    /// <summary>
    /// Holds the key fields of one gsdml row; the numeric fields default to zero until they are
    /// set.
    /// </summary>
    internal class GsdmlEntry
    {
        internal int gsdmlID = 0;
        internal ushort vendorID = 0;
        internal ushort deviceID = 0;
        internal string filename;
    }
}
