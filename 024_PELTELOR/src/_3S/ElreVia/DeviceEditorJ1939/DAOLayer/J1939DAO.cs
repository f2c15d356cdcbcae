/*
 * Reads J1939 parameter groups and signals from a SQLite database file and turns each row into a
 * ParameterGroup or Signal object. DAOFactory.getDAOFactory picks the concrete factory by an
 * integer code, and that factory hands out DAO objects bound to one database path. Each DAO opens
 * its own pooled connection on its first query and caches its SQL commands, rebinding the
 * parameter values on every call. The PG DAO holds a signal DAO to fill each group's signal list.
 * Queries swallow exceptions and return an empty or partial list or null, and Close disposes the
 * cached commands and closes the connection.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Data;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// Factory for concrete connections to a J1939-Databases
    /// </summary>
    public abstract class DAOFactory
    {
        /// <summary>
        /// This is the code passed to getDAOFactory to select the SQLite implementation;
        /// DAOLayerType.DAVApplication carries the same value.
        /// </summary>
        public const int SQLITE = 1;

        /// <summary>
        /// The data access layers by name: the application's database is the SQLite one.
        /// </summary>
        public enum DAOLayerType
        {
            DAVApplication = SQLITE
        }

        public abstract IPGDAO GetPgDAO();
        public abstract ISignalDAO GetSignalDAO();

        /// <summary>
        /// Returns null for any code other than SQLITE. The path is only stored here, and no
        /// connection is opened until a DAO runs its first query.
        /// </summary>
        public static DAOFactory getDAOFactory(int whichFactory, string sDatabasePath)
        {
            switch (whichFactory)
            {
                case SQLITE:
                    return new SQLiteDAOFactory(sDatabasePath);
            }
            return null;
        }
    }

    /// <summary>
    /// concrete Factory for SQLite database
    /// </summary>
    class SQLiteDAOFactory : DAOFactory
    {
        string _sDatabasePath = string.Empty;
        public SQLiteDAOFactory(string sDatabasePath)
        {
            _sDatabasePath = sDatabasePath;
        }

        /// <summary>
        /// Opens a pooled connection to an existing file; FailIfMissing makes a missing file an
        /// error instead of creating an empty database. Any exception, or a connection that does
        /// not end up open, gives null, so callers must handle a null connection.
        /// </summary>
        public static DbConnection CreateConnection(string sDatabasePath)
        {
            try
            {
                System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection();
                System.Data.SQLite.SQLiteConnectionStringBuilder sb = new System.Data.SQLite.SQLiteConnectionStringBuilder();
                sb.DataSource = sDatabasePath;
                sb.Pooling = true;
                sb.FailIfMissing = true;
                connection.ConnectionString = sb.ConnectionString;
                connection.Open();
                if (connection.State == ConnectionState.Open)
                    return connection;
                else return null;
            }
            catch { return null; }
        }
        /// <summary>
        /// Each call builds a new DAO with its own connection and its own command cache.
        /// </summary>
        public override IPGDAO GetPgDAO()
        {
            return new PG_DAO_SQLite(_sDatabasePath);
        }

        public override ISignalDAO GetSignalDAO()
        {
            return new Signal_DAO_SQLite(_sDatabasePath);
        }
    }

    /// <summary>
    /// Concrete DAO for PG (ParameterGroup)
    /// </summary>
    class PG_DAO_SQLite : IPGDAO
    {
        string _sDatabasePath;
        System.Data.SQLite.SQLiteConnection _conn;
        /// <summary>
        /// Commands are built on first use, kept for the life of the DAO and disposed in Close.
        /// Their parameters are created once, and only the parameter values change from call to
        /// call.
        /// </summary>
        System.Data.SQLite.SQLiteCommand _getAllPGsStm;
        System.Data.SQLite.SQLiteCommand _getPGByIDStm;
        System.Data.SQLite.SQLiteCommand _FindByTextStm;
        System.Data.SQLite.SQLiteCommand _getAllPGsConditionStm;
        Signal_DAO_SQLite _SigDAO; //no extra connection for signal necessary
        bool _bIsClosed;

        public PG_DAO_SQLite(string sDatabasePath)
        {
            _sDatabasePath = sDatabasePath;
            _SigDAO = new Signal_DAO_SQLite(sDatabasePath);
        }

        /// <summary>
        /// The getter opens the connection on first access through CreateConnection and returns
        /// null if that fails. The setter closes any connection that is not already closed before
        /// replacing it, which is how Close releases it.
        /// </summary>
        System.Data.SQLite.SQLiteConnection DBConnection
        {
            get
            {
                if (_conn == null)
                    _conn = (System.Data.SQLite.SQLiteConnection)SQLiteDAOFactory.CreateConnection(_sDatabasePath);
                return _conn;
            }

            set
            {
                if (_conn != null && _conn.State != ConnectionState.Closed)
                    _conn.Close();
                _conn = value;
            }
        }        

        /// <summary>
        /// Maps every PG row through CreatePG; SELECT * relies on the table's columns being in the
        /// order CreatePG reads them (PGN, name, description, length, priority). Rows that CreatePG
        /// cannot map are skipped, and any query error ends the loop and returns what was read so
        /// far.
        /// </summary>
        public List<ParameterGroup> GetAllPGs()
        {
            List<ParameterGroup> list = new List<ParameterGroup>();
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_getAllPGsStm == null)
                {
                    _getAllPGsStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _getAllPGsStm.CommandText = "SELECT * FROM PG";
                }
                // A command created while the connection could not be opened has no connection, so
                // reading DBConnection again here retries the open on a later call.
                if (_getAllPGsStm.Connection == null)
                    _getAllPGsStm.Connection = this.DBConnection;
                reader = _getAllPGsStm.ExecuteReader();

                while (reader.Read())
                {
                    ParameterGroup pg = CreatePG(reader);
                    if (pg != null)
                        list.Add(pg);
                }
            }
            catch { }
            finally
            {
                // Closing the reader in finally frees the cached command for the next call, even
                // after an exception.
                if (reader != null) reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Both bounds are inclusive and are bound as decimal strings; for example, 61440 and 65535
        /// select every PG whose PGN lies from 61440 through 65535. The result is empty when min
        /// exceeds max or on any error.
        /// </summary>
        public List<ParameterGroup> GetAllPGsByRange(uint uiPGNMin, uint uiPGNMax)
        {
            List<ParameterGroup> list = new List<ParameterGroup>();
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_getAllPGsConditionStm == null)
                {
                    _getAllPGsConditionStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _getAllPGsConditionStm.CommandText = "SELECT * FROM PG WHERE PGN >= (?) AND PGN <= (?)";
                    _getAllPGsConditionStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                    _getAllPGsConditionStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                }

                _getAllPGsConditionStm.Parameters[0].Value = uiPGNMin.ToString();
                _getAllPGsConditionStm.Parameters[1].Value = uiPGNMax.ToString();
                if (_getAllPGsConditionStm.Connection == null)
                    _getAllPGsConditionStm.Connection = this.DBConnection;
                reader = _getAllPGsConditionStm.ExecuteReader();

                while (reader.Read())
                {
                    ParameterGroup pg = CreatePG(reader);
                    if (pg != null)
                        list.Add(pg);
                }
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Returns the first matching row only, and null when no row matches, the row cannot be
        /// mapped or the query fails.
        /// </summary>
        public ParameterGroup FindPGByPGN(uint PGN)
        {
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_getPGByIDStm == null)
                {
                    _getPGByIDStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _getPGByIDStm.CommandText = "SELECT * FROM PG WHERE PGN = (?)";
                    _getPGByIDStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                }
                _getPGByIDStm.Parameters[0].Value = PGN.ToString();
                if (_getPGByIDStm.Connection == null)
                    _getPGByIDStm.Connection = this.DBConnection;
                reader = _getPGByIDStm.ExecuteReader();

                if (reader.Read())
                {
                    return CreatePG(reader);
                }
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return null;
        }

        /// <summary>
        /// Loads the signals for each group in turn, with one query per group.
        /// </summary>
        public void LoadSignalRelations(List<ParameterGroup> list)
        {
            foreach (ParameterGroup PG in list)
            {
                LoadSignalRelations(PG);
            }
        }

        /// <summary>
        /// Replaces the group's SignalList with the signals linked to its PGN, ordered by bit
        /// position; the signal DAO returns an empty list rather than null when it finds none. This
        /// must not be called after Close, because Close sets the signal DAO to null.
        /// </summary>
        public void LoadSignalRelations(ParameterGroup PG)
        {
            PG.SignalList = _SigDAO.FindSignalsByPGN(PG.uiPGN);
        }

        /// <summary>
        /// The same text is bound to all five LIKE operands and is used as a pattern as it stands.
        /// For example, "%brake%" matches a PGN, PG name or description, SPN or signal name
        /// containing it, while text without wildcards must match a whole value. The inner join
        /// drops groups with no linked signals, and DISTINCT keeps a group once even when several
        /// of its signals match. The selected columns are in the order CreatePG reads them.
        /// </summary>
        public List<ParameterGroup> FindByText(string stSearchText)
        {
            List<ParameterGroup> list = new List<ParameterGroup>();
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_FindByTextStm == null)
                {
                    _FindByTextStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _FindByTextStm.CommandText = "SELECT DISTINCT pg.pgn, pg.name, pg.description, pg.length, pg.priority FROM PG, PG_Signal, Signal ";
                    _FindByTextStm.CommandText += "where pg.pgn = pg_signal.pgn and pg_signal.spn = signal.spn and ";
                    _FindByTextStm.CommandText += "(pg.pgn LIKE (?) OR pg.name LIKE (?) or pg.Description LIKE (?) or signal.spn LIKE (?) or signal.name LIKE (?))";

                    for (int i = 0; i < 5; i++)
                        _FindByTextStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                }

                for (int i = 0; i < 5; i++)
                    _FindByTextStm.Parameters[i].Value = stSearchText;
                if (_FindByTextStm.Connection == null)
                    _FindByTextStm.Connection = this.DBConnection;
                reader = _FindByTextStm.ExecuteReader();

                while (reader.Read())
                {
                    ParameterGroup pg = CreatePG(reader);
                    if (pg != null)
                        list.Add(pg);
                }
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Disposes every cached command, closes the owned signal DAO and then closes the
        /// connection through the DBConnection setter. The closed flag is set first and is never
        /// cleared again.
        /// </summary>
        public void Close()
        {
            _bIsClosed = true;
            if (_getAllPGsStm != null)
            {
                _getAllPGsStm.Dispose();
                _getAllPGsStm = null;
            }
            
            if (_getPGByIDStm != null)
            {
                _getPGByIDStm.Dispose();
                _getPGByIDStm = null;
            }

            if (_FindByTextStm != null)
            {
                _FindByTextStm.Dispose();
                _FindByTextStm = null;
            }

            if (_getAllPGsConditionStm != null)
            {
                _getAllPGsConditionStm.Dispose();
                _getAllPGsConditionStm = null;
            }
            
            if(_SigDAO != null)
            {
                _SigDAO.Close();
                _SigDAO = null;
            }

            DBConnection = null;
        }
        public bool IsClosed()
        {
            return _bIsClosed;
        }

        /// <summary>
        /// Reads columns by position 0 to 4, so every query that feeds it must put PGN, name,
        /// description, length and priority first, in that order. Any exception from a getter, such
        /// as a value it cannot convert, yields null instead of propagating.
        /// </summary>
        private ParameterGroup CreatePG(System.Data.SQLite.SQLiteDataReader reader)
        {
            try
            {
                return new ParameterGroup()
                        {
                            uiPGN = (uint)reader.GetInt32(0),
                            sName = reader.GetString(1),
                            sDescription = reader.GetString(2),
                            usLength = (ushort)reader.GetInt32(3),
                            byPriority = reader.GetByte(4)
                        };

            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Concrete DAO for Signal
    /// </summary>
    class Signal_DAO_SQLite : ISignalDAO
    {
        bool _bIsClosed = false;

        string _sDatabasePath;
        System.Data.SQLite.SQLiteConnection _conn;
        System.Data.SQLite.SQLiteCommand _getAllSignalsStm;
        System.Data.SQLite.SQLiteCommand _getSignalByIDStm;
        System.Data.SQLite.SQLiteCommand _getSignalsByPGStm;
        System.Data.SQLite.SQLiteCommand _getSPNsByPGStm;
        System.Data.SQLite.SQLiteCommand _FindByTextStm;

        public Signal_DAO_SQLite(string sDatabasePath)
        {
            _sDatabasePath = sDatabasePath;
        }

        /// <summary>
        /// Opens lazily and closes on replacement, in the same way as the PG DAO's connection; this
        /// instance keeps its own connection separate from the PG DAO's.
        /// </summary>
        System.Data.SQLite.SQLiteConnection DBConnection
        {
            get
            {
                if (_conn == null)
                    _conn = (System.Data.SQLite.SQLiteConnection)SQLiteDAOFactory.CreateConnection(_sDatabasePath);
                return _conn;
            }

            set
            {
                if (_conn != null && _conn.State != ConnectionState.Closed)
                    _conn.Close();
                _conn = value;
            }
        }

        /// <summary>
        /// Maps every Signal row through CreateSignal, relying on SELECT * returning the columns in
        /// the order CreateSignal reads them. An error stops the read and returns the rows gathered
        /// so far.
        /// </summary>
        public List<Signal> GetAllSignals()
        {
            List<Signal> list = new List<Signal>();
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_getAllSignalsStm == null)
                {
                    _getAllSignalsStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _getAllSignalsStm.CommandText = "SELECT * FROM Signal";
                }
                if (_getAllSignalsStm.Connection == null)
                    _getAllSignalsStm.Connection = this.DBConnection;
                reader = _getAllSignalsStm.ExecuteReader();

                while (reader.Read())
                {
                    list.Add(CreateSignal(reader));
                }
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Returns the first signal with this SPN, or null when none exists or the query fails.
        /// </summary>
        public Signal FindSignalBySPN(uint SPN)
        {
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_getSignalByIDStm == null)
                {
                    _getSignalByIDStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _getSignalByIDStm.CommandText = "SELECT * FROM Signal WHERE SPN = (?)";
                    _getSignalByIDStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                }
                _getSignalByIDStm.Parameters[0].Value = SPN.ToString();
                if (_getSignalByIDStm.Connection == null)
                    _getSignalByIDStm.Connection = this.DBConnection;
                reader = _getSignalByIDStm.ExecuteReader();

                if (reader.Read())
                {
                    return CreateSignal(reader);
                }
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return null;
        }

        /// <summary>
        /// Joins each signal to its PG_Signal link row for the given PGN and returns the signals
        /// sorted by bit position. Columns 0 to 10 feed CreateSignal and column 11 holds the bit
        /// position. Each mapped signal gets its own PGLink, so a signal found for PGN 65262 at bit
        /// 8 carries Link { uiPGN = 65262, usBitPos = 8 }. Unmapped rows are skipped, and an error
        /// yields what was read so far.
        /// </summary>
        public List<Signal> FindSignalsByPGN(uint PGN)
        {
            List<Signal> list = new List<Signal>();

            System.Data.SQLite.SQLiteDataReader reader = null;
            try
            {
                if (_getSignalsByPGStm == null)
                {
                    _getSignalsByPGStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _getSignalsByPGStm.CommandText = "SELECT Signal.SPN, Signal.Name, Signal.Description, Signal.Unit, ";
                    _getSignalsByPGStm.CommandText += "Signal.BigEndian, Signal.BitLength, Signal.DataType, Signal.Min, Signal.Max, Signal.Scaling, ";
                    _getSignalsByPGStm.CommandText += "Signal.Offset, PG_Signal.BitPos FROM Signal, PG_Signal WHERE PGN = (?) AND Signal.SPN = PG_Signal.SPN ORDER BY PG_Signal.BitPos";
                    _getSignalsByPGStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                }
                _getSignalsByPGStm.Parameters[0].Value = PGN.ToString();
                if (_getSignalsByPGStm.Connection == null)
                    _getSignalsByPGStm.Connection = this.DBConnection;
                reader = _getSignalsByPGStm.ExecuteReader();

                while (reader.Read())
                {
                    Signal signal = CreateSignal(reader);
                    if (signal != null)
                    {
                        signal.Link = new Signal.PGLink();
                        signal.Link.usBitPos = (ushort)reader.GetInt16(11);
                        signal.Link.uiPGN = PGN;
                        list.Add(signal);
                    }
                }
               
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return list;
        }
        
        /// <summary>
        /// Binds the same text to both LIKE operands, matching on SPN or name; any wildcards must
        /// be part of the text the caller passes.
        /// </summary>
        public List<Signal> FindByText(string stSearchText)
        {
            List<Signal> list = new List<Signal>();
            System.Data.SQLite.SQLiteDataReader reader = null;

            try
            {
                if (_FindByTextStm == null)
                {
                    _FindByTextStm = new System.Data.SQLite.SQLiteCommand(this.DBConnection);
                    _FindByTextStm.CommandText = "SELECT * FROM Signal WHERE (spn LIKE (?) or name LIKE (?))";

                    for (int i = 0; i < 2; i++)
                        _FindByTextStm.Parameters.Add(new System.Data.SQLite.SQLiteParameter());
                }

                for (int i = 0; i < 2; i++)
                    _FindByTextStm.Parameters[i].Value = stSearchText;
                if (_FindByTextStm.Connection == null)
                    _FindByTextStm.Connection = this.DBConnection;
                reader = _FindByTextStm.ExecuteReader();

                while (reader.Read())
                {
                    list.Add(CreateSignal(reader));
                }
            }
            catch { }
            finally
            {
                if (reader != null) reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Releases every cached command, then closes the connection through the setter.
        /// </summary>
        public void Close()
        {
            _bIsClosed = true;
            if (_getAllSignalsStm != null)
            {
                _getAllSignalsStm.Dispose();
                _getAllSignalsStm = null;
            }

            if (_getSignalByIDStm != null)
            {
                _getSignalByIDStm.Dispose();
                _getSignalByIDStm = null;
            }

            if (_getSignalsByPGStm != null)
            {
                _getSignalsByPGStm.Dispose();
                _getSignalsByPGStm = null;
            }
            
            if (_getSPNsByPGStm != null)
            {
                _getSPNsByPGStm.Dispose();
                _getSPNsByPGStm = null;
            }

            if (_FindByTextStm != null)
            {
                _FindByTextStm.Dispose();
                _FindByTextStm = null;
            }

            DBConnection = null;
        }

        public bool IsClosed()
        {
            return _bIsClosed;
        }

        /// <summary>
        /// Reads columns 0 to 10 by position in this order: SPN, name, description, unit,
        /// big-endian flag, bit length, data type, min, max, scaling, offset. The data type byte is
        /// cast straight to J1939Datatype, and any exception from a getter yields null.
        /// </summary>
        private Signal CreateSignal(System.Data.SQLite.SQLiteDataReader reader)
        {
            try
            {
                return new Signal()
                {
                    uiSPN = (uint)reader.GetInt32(0),
                    sName = reader.GetString(1),
                    sDescription = reader.GetString(2),
                    sUnit = reader.GetString(3),
                    bBigEndian = reader.GetBoolean(4),
                    usBitSize = (ushort)reader.GetInt16(5),
                    eDatatype = (J1939Datatype)reader.GetByte(6),
                    dMin = reader.GetDouble(7),
                    dMax = reader.GetDouble(8),
                    dScaling = reader.GetDouble(9),
                    dOffset = reader.GetDouble(10)
                };
            }
            catch
            {
                return null;
            }
        }
    }

}
