using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
    /// <summary>A device description converted from an access point of an imported GSDML file.</summary>
    internal class DevdescEntry
    {
        internal string devdescID;
        internal string deviceVersion;
        internal string filename;
        internal DateTime fileDate;
        internal int gsdmlID;
        internal string dapID;
    }

    /// <summary>An access point of an imported GSDML file.</summary>
    internal class DapEntry
    {
        internal int gsdmlID;
        internal string dapID;
    }

    /// <summary>
    /// Reads and writes the device descriptions of the GSDML database (table devdesc) and finds
    /// the access points of imported files. The caller owns the connection and any transaction.
    /// </summary>
    internal class DevdescDAO : IDisposable
    {
        private SQLiteConnection con;

        internal DevdescDAO(SQLiteConnection con)
        {
            this.con = con;
        }

        public void Dispose()
        {
        }

        private SQLiteCommand Command(string sql, params object[] nameValues)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, con);
            for (int i = 0; i < nameValues.Length; i += 2)
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
            return cmd;
        }

        /// <summary>The entry of the description with this id and version, with the date of its file, or null.</summary>
        internal DevdescEntry FindDevdesc(string id, string version)
        {
            using (SQLiteCommand cmd = Command(
                "select d.devdescID, d.deviceVersion, g.filename, g.fileDate, d.gsdmlID, d.dapID from devdesc d, gsdml g" +
                " where d.devdescID = :id and d.deviceVersion = :version and g.gsdmlID = d.gsdmlID", "id", id, "version", version))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                if (!reader.Read())
                    return null;
                return new DevdescEntry
                {
                    devdescID = reader.GetString(0),
                    deviceVersion = reader.GetString(1),
                    filename = reader.GetString(2),
                    fileDate = reader.GetDateTime(3),
                    gsdmlID = reader.GetInt32(4),
                    dapID = reader.GetString(5)
                };
            }
        }

        /// <summary>The access point of the file imported with this name and date for the vendor and device, or null.</summary>
        internal DapEntry FindDAP(ushort vendorID, ushort deviceID, string dapID, string filename, DateTime filedate)
        {
            using (SQLiteCommand cmd = Command(
                "select dap.gsdmlID, dap.dapID from gsdml g, dap where g.vendorID = :vendorID and g.deviceID = :deviceID" +
                " and g.filename = :filename and g.fileDate = :fileDate and dap.gsdmlID = g.gsdmlID and dap.dapID = :dapID",
                "vendorID", vendorID, "deviceID", deviceID, "filename", filename, "fileDate", filedate, "dapID", dapID))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                if (!reader.Read())
                    return null;
                return new DapEntry { gsdmlID = reader.GetInt32(0), dapID = reader.GetString(1) };
            }
        }

        internal DevdescEntry InsertDevdesc(string id, string version, int gsdmlID, string dapID)
        {
            using (SQLiteCommand cmd = Command("insert into devdesc (devdescID, deviceVersion, gsdmlID, dapID) values (:id, :version, :gsdmlID, :dapID)",
                "id", id, "version", version, "gsdmlID", gsdmlID, "dapID", dapID))
            {
                cmd.ExecuteNonQuery();
            }
            return FindDevdesc(id, version);
        }

        internal void DeleteDevdesc(DevdescEntry devdescEntry)
        {
            using (SQLiteCommand cmd = Command("delete from devdesc where devdescID = :id and deviceVersion = :version",
                "id", devdescEntry.devdescID, "version", devdescEntry.deviceVersion))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
