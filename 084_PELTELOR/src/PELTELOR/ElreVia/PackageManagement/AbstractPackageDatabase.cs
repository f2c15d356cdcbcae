/*
 * Keeps a local SQLite record of package installations, with their reference counters, checksums,
 * logs, target profiles, hashes and per-installation metadata, plus a folder of side files such as
 * package files, logs and icons. The constructor creates the folders, runs the embedded schema
 * script on a short-lived connection, then opens the long-lived connection and starts a
 * transaction. That transaction stays open until Dispose commits it. Read methods build SQL text
 * with the ToSql helpers and go through ExecuteSingleKeyQuery or ExecuteMultipleKeysQuery. Writes
 * are left to derived classes, which use the same Connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data.SQLite;
using System.Reflection;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using System.Data.Common;
using System.Globalization;
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
   /// <summary>
   /// Derived classes supply all writes; every read first checks that the connection has not been
   /// disposed and throws ObjectDisposedException once it has.
   /// </summary>
   internal abstract class AbstractPackageDatabase : IDisposable
   {
      /// <summary>
      /// Order matters here: the schema runs on its own connection, which is closed before _conn
      /// opens, so _conn sees the finished tables. The first transaction then starts immediately.
      /// </summary>
      protected AbstractPackageDatabase()
      {
         PackageDBFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "PackageDB");
         if (!Directory.Exists(PackageDBFolder))
         {
            Directory.CreateDirectory(PackageDBFolder);
         }

         _stFileStorageFolder = Path.Combine(PackageDBFolder, "FileStorage");
         if (!Directory.Exists(_stFileStorageFolder))
         {
            Directory.CreateDirectory(_stFileStorageFolder);
         }

         // Both the schema connection and _conn use this string, so they open the same database
         // file, named PackageDB, inside the PackageDB folder.
         string stConnection = "Data Source=" + Path.Combine(PackageDBFolder, "PackageDB") + ";Version=3";
         using(SQLiteConnection fillConnection = new SQLiteConnection(stConnection))
         {
            fillConnection.Open();
            // The embedded script runs on every construction, so it must tolerate tables that
            // already exist.
            fillConnection.ExecuteBatch(GetDataDefinition());
            fillConnection.Close();
         }

         _conn = new SQLiteConnection(stConnection);
         _conn.Open();

         // Everything done through this object until Dispose or EndTransaction belongs to one
         // uncommitted transaction.
         BeginTransaction();
      }

      /// <summary>
      /// Commits the pending transaction before closing. Setting _conn to null makes a second
      /// Dispose a no-op and makes later reads throw ObjectDisposedException.
      /// </summary>
      public void Dispose()
      {
         if(_conn != null)
         {
            EndTransaction();
            _conn.Close();

            _conn = null;
         }
      }

      internal string FileStorageFolder
      {
         get { return _stFileStorageFolder; }
      }

      /// <summary>
      /// Sends a raw BEGIN. It must alternate with EndTransaction, because SQLite rejects a BEGIN
      /// while a transaction is already open.
      /// </summary>
      internal void BeginTransaction()
      {
         SQLiteConnection conn = Connection;
         if (conn == null)
            return;
         conn.ExecuteNonQuery("BEGIN;");
      }
      /// <summary>
      /// Commits whatever is pending. Calling it again without a BeginTransaction first makes
      /// SQLite report that no transaction is active.
      /// </summary>
      internal void EndTransaction()
      {
         SQLiteConnection conn = Connection;
         if (conn == null)
            return;
         conn.ExecuteNonQuery("Commit;");
      }

      /// <summary>
      /// Looks up the counter for the exact kind first, then tries each alternative kind in order
      /// and stops at the first row found. Returns null when no row exists at all.
      /// </summary>
      internal int? GetReferenceCount(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
      {
         if (_conn == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         Debug.Assert(stItemKind != null);
         Debug.Assert(stItemDataId != null);

         stItemKind = ToSql(stItemKind);
         stItemDataId = ToSql(stItemDataId);

         string stSelectString = "SELECT ref_count FROM REFERENCE_COUNTERS WHERE item_kind = '{0}' AND item_data_id = '{1}'; ";

         string stQuery = string.Format(stSelectString, stItemKind, stItemDataId);
         // A missing row gives null and a NULL column gives an empty string, so both cases fall
         // through to the alternative kinds.
         string stResult = ExecuteSingleKeyQuery(stQuery);

         if (string.IsNullOrEmpty(stResult))
         {
            foreach (string stAlternativeKind in possibleItemKinds)
            {
               // Null alternative kinds are mapped to an empty string, because ToSql asserts on
               // null.
               stQuery = string.Format(stSelectString, ToSql(stAlternativeKind ?? string.Empty), stItemDataId);
               stResult = ExecuteSingleKeyQuery(stQuery);
               if (!string.IsNullOrEmpty(stResult))
               {
                  break;
               }
            }
         }

         if (stResult != null)
         {
            return Int32.Parse(stResult);
         }

         return null;
      }

      /// <summary>
      /// Returns the key of the new installation row, the same key that the other per-installation
      /// methods take as stKey.
      /// </summary>
      internal abstract string AddInstallation(IPackageInstallationContext context);

      internal abstract void DeleteInstallation(string stKey);

      /// <summary>
      /// Counter methods take the same optional alternative kinds as GetReferenceCount, so a row
      /// stored under an older kind name can still be matched.
      /// </summary>
      internal abstract void InitializeReferenceCounter(string stItemKind, string stItemDataId, int nRefCount);
      internal abstract void DeleteReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds);
      internal abstract void IncrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds);
      internal abstract void DecrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds);

      internal abstract void RememberItemChecksum(string stItemKind, string stItemDataId, string stChecksum);
      internal abstract void ForgetRememberedChecksum(string stItemKind, string stItemDataId, params string[] possibleItemKinds);

      internal abstract void AddLog(string stKey, string stAction, DateTime dtTimestamp, string stLogInformation);

      internal abstract void AddTargetProfile(string stKey, string stProfile);
      internal abstract void AddLibraryInfo(string key, string displayName);
      internal abstract void AddPluginInfo(string key, string guid, string version);

      internal abstract bool DoesRequireElevation();

      /// <summary>
      /// Marks an installation as recording steps. After that, WasInstallationStepSuccessful
      /// returns true only for steps added with AddSuccessfulInstallationStep.
      /// </summary>
      internal abstract void SetRecordSuccessfulInstallationSteps(string key);
      internal abstract void AddSuccessfulInstallationStep(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue);

      /// <summary>
      /// The id is matched in its "B" text form (braced, hyphenated) and the version in
      /// Version.ToString form, so rows must be stored in those same forms. Returns null when
      /// nothing matches.
      /// </summary>
      internal string GetInstallationKey(Guid id, Version version)
      {
         if(Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         if(version == null)
         {
            throw new ArgumentNullException("version");
         }

         string stId = ToSql(id);
         string stVersion = ToSql(version);

         string stQuery = string.Format("SELECT key FROM PACKAGE_INSTALLATIONS WHERE cached_id='{0}' AND cached_version='{1}';", stId, stVersion);

         return ExecuteSingleKeyQuery(stQuery);
      }

      /// <summary>
      /// Returns an empty array when the installation has no selected components. A non-numeric
      /// stored value makes int.Parse throw.
      /// </summary>
      internal int[] GetSelectedComponentIds(string stKey)
      {
         if (stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         string stQuery = string.Format("SELECT selected_component_id FROM SELECTED_COMPONENTS WHERE package_installation_key='{0}';", ToSql(stKey));
         string[] rgstrResult = ExecuteMultipleKeysQuery(stQuery);
         if (rgstrResult == null)
         {
            return null;
         }

         int[] rgResult = new int[rgstrResult.Length];
         for (int i = 0; i < rgstrResult.Length; ++i)
         {
            rgResult[i] = int.Parse(rgstrResult[i]);
         }

         return rgResult;
      }

      /// <summary>
      /// Returns null when no checksum is remembered for this exact kind and id. No alternative
      /// kinds are tried here.
      /// </summary>
      internal string GetRememberedItemChecksum(string stItemKind, string stItemDataId)
      {
         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         Debug.Assert(stItemKind != null);
         Debug.Assert(stItemDataId != null);

         stItemKind = ToSql(stItemKind);
         stItemDataId = ToSql(stItemDataId);

         string stQuery = string.Format("SELECT checksum FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';", stItemKind, stItemDataId);

         return ExecuteSingleKeyQuery(stQuery);
      }

      internal string[] GetInstallationKeys()
      {
         if(Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         return ExecuteMultipleKeysQuery("SELECT key FROM PACKAGE_INSTALLATIONS;");
      }

      /// <summary>
      /// Picks the store installation, meaning one with a non-empty sku_number, that has the
      /// greatest timestamp. If several share that timestamp, the first row returned wins.
      /// </summary>
      internal string GetLastInstalledStoreInstallationKey()
      {
         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         return ExecuteSingleKeyQuery("SELECT pi.key FROM PACKAGE_INSTALLATIONS pi, PACKAGE_ORIGIN po WHERE pi.timestamp = (SELECT max(pi1.timestamp) FROM PACKAGE_INSTALLATIONS pi1, PACKAGE_ORIGIN po1 WHERE pi1.key = po1.key and po1.sku_number is not null and po1.sku_number != '') and pi.key = po.key and po.sku_number is not null and po.sku_number != '';");

      }

      /// <summary>
      /// Returns an empty string when no hash row exists. If several rows exist, the delegate
      /// overwrites stHash each time, so the last row read wins.
      /// </summary>
      internal string GetHash(string stKey)
      {
         if (stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         string stHash = string.Empty;
         string stQuery = string.Format("SELECT hash FROM PACKAGE_HASH WHERE package_installation_key='{0}';", ToSql(stKey));
         Connection.ExecuteQueryAllRows(stQuery, 
            delegate(SQLiteDataReader reader)
            {
               stHash = reader.GetString(0);
            });
         return stHash;
      }

      /// <summary>
      /// Assembles the full info object from several tables: plugins, libraries, the hide flag, the
      /// build, then the main row. Returns null when no PACKAGE_INSTALLATIONS row has this key.
      /// </summary>
      internal IPackageInstallationInfo GetInstallationInfo(string stKey)
      {
         if(stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if(Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         string stSqlKey = ToSql(stKey);

         IList<IPluginInfo> pluginInfos = new List<IPluginInfo>();
         string stQuery = string.Format("SELECT plugin_guid, plugin_version FROM PACKAGE_PLUGIN WHERE package_key='{0}';", stSqlKey);
         Connection.ExecuteQueryAllRows(stQuery,
            delegate(SQLiteDataReader reader)
            {
               // Both stored strings must parse, or the Guid or Version constructor throws and
               // aborts the whole lookup.
               Guid guid = new Guid(reader.GetString(0));
               Version ver = new Version(reader.GetString(1));
               var pi = new PluginInfo { PluginGuid = guid, PluginVersion = ver };
               pluginInfos.Add(pi);
            });

         IList<ILibraryInfo> libraryInfos = new List<ILibraryInfo>();
         stQuery = string.Format("SELECT display_name FROM PACKAGE_LIBRARY WHERE package_key='{0}';", stSqlKey);
         Connection.ExecuteQueryAllRows(stQuery,
            delegate(SQLiteDataReader reader)
            {
               string displayName = reader.GetString(0);
               var li = new LibraryInfo { DisplayName = displayName };
               libraryInfos.Add(li);
            });

         bool bHideInUI = false;
         stQuery = string.Format("SELECT hide_in_ui FROM PACKAGE_HIDE WHERE package_installation_key='{0}';", stSqlKey);
         Connection.ExecuteQueryAllRows(stQuery,
            delegate(SQLiteDataReader reader)
            {
                // A value that cannot be parsed leaves bHideInUI false, since TryParse sets it to
                // false on failure.
                bool.TryParse(reader.GetString(0), out bHideInUI);
            });

         string stBuild = string.Empty;
         stQuery = string.Format("SELECT build  FROM PACKAGE_BUILD WHERE package_installation_key='{0}';", stSqlKey);
         Connection.ExecuteQueryAllRows(stQuery,
            delegate(SQLiteDataReader reader)
            {
                stBuild = reader.GetString(0);
            });

         // The LEFT OUTER JOIN keeps installations that have no PACKAGE_ORIGIN row. The url and
         // sku_number columns are then NULL, which is why they are read with IsDBNull.
         stQuery = string.Format("SELECT pi.timestamp, pi.cached_id, pi.cached_version, pi.cached_name, pi.cached_vendor, pi.cached_copyright, pi.cached_description, pi.cached_icon, pi.cached_required_installer_version, po.url, po.sku_number FROM PACKAGE_INSTALLATIONS pi LEFT OUTER JOIN PACKAGE_ORIGIN po ON pi.key = po.key WHERE pi.key='{0}';", stSqlKey);

         // The update dictionary is fetched once, before the row is read, and is looked up by the
         // installation id.
         IDictionary<string, IUpdateInfo> dictUpdates = UpdateManager.Instance().GetUpdateDictionary();

         PackageInstallationInfo info = null;
         Connection.ExecuteQueryFirstRow(stQuery,
            delegate(SQLiteDataReader reader)
            {
               DateTime dt = reader.GetDateTime(0);
               Guid id = ToGuid(reader.GetString(1));
               Version ver = ToVersion(reader.GetString(2));
               // These columns hold keys into STRINGS rather than text. A NULL key becomes an
               // empty string, which GetString resolves to an empty localized string unless
               // STRINGS has a row under the empty key.
               ILocalizedString name = GetString(reader.GetValue(3).ToString());
               ILocalizedString vendor = GetString(reader.GetValue(4).ToString());
               ILocalizedString copyright = GetString(reader.GetValue(5).ToString());
               ILocalizedString description = GetString(reader.GetValue(6).ToString());
               // The column holds a file name relative to the storage folder. An empty name or a
               // missing file yields a null icon.
               Icon icon = GetIcon(reader.GetValue(7).ToString());
               Version verReqInstaller = ToVersion(reader.GetValue(8).ToString());
               string stUrl = reader.IsDBNull(9) ? null : reader.GetString(9);
               string stSkuNumber = reader.IsDBNull(10) ? null : reader.GetString(10);

               IStoreInfo storeInfo = null;
               bool bIsFromStore = false;
               // Only a non-empty SKU marks the package as coming from the store. Otherwise
               // storeInfo stays null and bIsFromStore stays false.
               if (!string.IsNullOrEmpty(stSkuNumber))
               {
                   storeInfo = new StoreInfo(stSkuNumber);
                   bIsFromStore = true;
               }

               IUpdateInfo updateInfo;
               // Update information is looked up only for packages that have an origin URL. The
               // lookup key is id.ToString(), the hyphenated form without braces. Every other case
               // gets NoUpdateAvailable.
               if (!string.IsNullOrEmpty(stUrl))
               {
                   string stId = id.ToString();
                   if (dictUpdates.ContainsKey(stId))
                   {
                       updateInfo = dictUpdates[stId];
                   }
                   else
                   {
                       updateInfo = new UpdateInfo(UpdateType.NoUpdateAvailable);
                   }
               }
               else
               {
                   updateInfo = new UpdateInfo(UpdateType.NoUpdateAvailable);
               }

               info = new PackageInstallationInfo(
                  id,
                  ver,
                  name,
                  vendor,
                  copyright,
                  description,
                  icon,
                  verReqInstaller,
                  dt,
                  stUrl,
                  storeInfo,
                  bIsFromStore,
                  updateInfo,
                  pluginInfos,
                  libraryInfos,
                  bHideInUI,
                  stBuild);
            });

         return info;
      }

      /// <summary>
      /// Stored file names are relative, so the result is rooted in FileStorageFolder. Returns null
      /// when the installation is unknown.
      /// </summary>
      internal string GetPackageFile(string stKey)
      {
         if (stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         string stQuery = string.Format("SELECT package_file FROM PACKAGE_INSTALLATIONS WHERE key='{0}';", ToSql(stKey));

         string stPackageFile = ExecuteSingleKeyQuery(stQuery);
         if (stPackageFile == null)
         {
            return null;
         }

         return Path.Combine(FileStorageFolder, stPackageFile);
      }

      internal string[] GetSelectedTargetProfiles(string stKey)
      {
         if (stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         string stQuery = string.Format("SELECT selected_target_profile FROM SELECTED_TARGET_PROFILES WHERE package_installation_key='{0}';", ToSql(stKey));
         return ExecuteMultipleKeysQuery(stQuery);
      }

      /// <summary>
      /// Rows with an empty id map to key -1 via ToInt. If the same id appears twice, the later row
      /// overwrites the earlier one.
      /// </summary>
      internal IDictionary<int, string> GetTargetDirectories(string stKey)
      {
         if (stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         Dictionary<int, string> targetDirDict = new Dictionary<int, string>();

         string stQuery = string.Format("SELECT target_directory_id, target_directory FROM TARGET_DIRECTORIES WHERE package_installation_key='{0}';", ToSql(stKey));
         Connection.ExecuteQueryAllRows(stQuery,
            delegate(SQLiteDataReader reader)
            {
               int targetDirId = ToInt(reader.GetValue(0).ToString());
               string targetDir = reader.GetString(1);
               targetDirDict[targetDirId] = targetDir;
            });
         return targetDirDict;
      }

      /// <summary>
      /// Both arguments pass through ToSql, which asserts that they are not null. Returns an empty
      /// string when no log is recorded. Otherwise it reads the stored file as UTF-8, and a missing
      /// file surfaces as the exception that AuthFile.ReadAllText raises.
      /// </summary>
      internal string GetLog(string stKey, string stAction)
      {
         if(Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         stKey = ToSql(stKey);
         stAction = ToSql(stAction);

         string stQuery = string.Format("SELECT log_file FROM LOGS WHERE package_installation_key='{0}' AND action='{1}';", stKey, stAction);

         string stLogFile = ExecuteSingleKeyQuery(stQuery);
         if(stLogFile == null)
         {
            return string.Empty;
         }

         stLogFile = Path.Combine(FileStorageFolder, stLogFile);
         return AuthFile.ReadAllText(stLogFile, Encoding.UTF8);
      }

      /// <summary>
      /// A missing row or unparseable text both give false. bool.TryParse accepts "True" or "False"
      /// in any letter case.
      /// </summary>
      internal bool GetHideInUI(string stKey)
      {
         if (stKey == null)
         {
            throw new ArgumentNullException("stKey");
         }

         if (Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         string strQuery = string.Format("SELECT hide_in_ui FROM PACKAGE_HIDE WHERE package_installation_key='{0}';", ToSql(stKey));

         string resultValue = ExecuteSingleKeyQuery(strQuery);
         if (resultValue == null)
         {
            return false;
         }

         bool retValue = false;
         if (!bool.TryParse(resultValue, out retValue))
         {
            return false;
         }
         return retValue;
      }

      internal bool WasInstallationStepSuccessful(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue)
      {
         if(key == null)
         {
            throw new ArgumentNullException("key");
         }

         if(itemKind == null)
         {
            throw new ArgumentNullException("itemKind");
         }

         if(itemDataId == null)
         {
            throw new ArgumentNullException("itemDataId");
         }

         if(Connection == null)
         {
            throw new ObjectDisposedException("PackageDatabase");
         }

         key = ToSql(key);
         itemKind = ToSql(itemKind);
         itemDataId = ToSql(itemDataId);
         // A null profile or call-data value is compared as an empty string, so a step recorded
         // with empty values matches a lookup with nulls.
         targetProfile = ToSql(targetProfile ?? string.Empty);
         callDataValue = ToSql(callDataValue ?? string.Empty);

         //First check if a list with successful installation steps has been recorded. If not, always return true,
         //for backward compatibility.

         string stQuery = string.Format("SELECT key FROM RECORDED_SUCCESSFUL_INSTALLATION_STEPS WHERE package_installation_key='{0}';", key);

         bool entryFound = false;
         Connection.ExecuteQueryFirstRow(stQuery,
            delegate(SQLiteDataReader reader)
            {
               entryFound = true;
            });

         // No recording marker means the installation predates step recording, so every step
         // counts as successful.
         if (!entryFound)
         {
            return true;
         }

         //Check if the actual step was successful
         stQuery = string.Format("SELECT key FROM SUCCESSFUL_INSTALLATION_STEPS WHERE package_installation_key='{0}' AND item_kind='{1}' AND item_data_id='{2}' AND target_profile='{3}' AND call_data_value='{4}';", key, itemKind, itemDataId, targetProfile, callDataValue);

         // Stays false unless a row matching all five columns exists.
         bool bResult = false;
         Connection.ExecuteQueryFirstRow(stQuery,
            delegate(SQLiteDataReader reader)
            {
               bResult = true;
            });

         return bResult;
      }

      /// <summary>
      /// Null after Dispose; every public read checks this before querying.
      /// </summary>
      protected SQLiteConnection Connection
      {
         get { return _conn; }
      }

      /// <summary>
      /// Set once by the constructor to the PackageDB folder under the component manager's root
      /// folder.
      /// </summary>
      protected string PackageDBFolder { get; private set; }

      /// <summary>
      /// Returns the first column of the first row as text, or null when there is no row. A NULL
      /// column becomes an empty string through DBNull.ToString, so callers test for both.
      /// </summary>
      protected string ExecuteSingleKeyQuery(string stQuery)
      {
         Debug.Assert(_conn != null);
         Debug.Assert(stQuery != null);

         string stResult = null;

         _conn.ExecuteQueryFirstRow(stQuery,
            delegate(SQLiteDataReader reader)
               {
                  stResult = reader.GetValue(0).ToString();
               });

         return stResult;
      }

      /// <summary>
      /// Collects the first column of every row. The result is never null, and an empty result
      /// gives a zero-length array.
      /// </summary>
      protected string[] ExecuteMultipleKeysQuery(string stQuery)
      {
         Debug.Assert(_conn != null);
         Debug.Assert(stQuery != null);

         List<string> stResult = new List<string>();

         _conn.ExecuteQueryAllRows(stQuery,
            delegate(SQLiteDataReader reader)
               {
                  stResult.Add(reader.GetValue(0).ToString());
               });

         return stResult.ToArray();
      }

      /// <summary>
      /// Resolves a string key into a default text plus per-culture overrides. A key absent from
      /// STRINGS gives an empty localized string, and the LOCALIZED_STRINGS rows are not read in
      /// that case.
      /// </summary>
      protected ILocalizedString GetString(string stKey)
      {
         Debug.Assert(stKey != null);

         var stQuery = string.Format("SELECT text FROM STRINGS WHERE key='{0}';", ToSql(stKey));
         string stResultValue = ExecuteSingleKeyQuery(stQuery);

         if(stResultValue == null)
         {
            return new LocalizedStringFromDatabase(string.Empty, new Dictionary<CultureInfo, string>());
         }

         stQuery = string.Format("SELECT culture, text FROM LOCALIZED_STRINGS WHERE string_key='{0}';", ToSql(stKey));
         Dictionary<CultureInfo, string> localizedStrings = new Dictionary<CultureInfo, string>();
         Connection.ExecuteQueryAllRows(stQuery, 
            delegate(SQLiteDataReader reader)
               {
                  // An empty culture name maps to the invariant culture. If a culture appears
                  // twice, the later row wins.
                  CultureInfo culture = ToCultureInfo(reader.GetString(0));
                  string text = reader.GetString(1);
                  localizedStrings[culture] = text;
               });

         return new LocalizedStringFromDatabase(stResultValue, localizedStrings);
      }

      /// <summary>
      /// The stream is closed in finally, whether the Icon constructor succeeds or throws.
      /// </summary>
      protected Icon GetIcon(string stFile)
      {
         Stream iconStream = CreateFileStorageDataStream(stFile);
         if(iconStream == null)
         {
            return null;
         }

         try
         {
            return new Icon(iconStream);
         }
         finally
         {
            iconStream.Close();
         }
      }

      /// <summary>
      /// Returns null for an empty name or a missing file. Otherwise the caller owns the open
      /// stream and must close it.
      /// </summary>
      protected Stream CreateFileStorageDataStream(string stFile)
      {
         if(string.IsNullOrEmpty(stFile))
         {
            return null;
         }

         stFile = Path.Combine(FileStorageFolder, stFile);

         if(!AuthFile.Exists(stFile))
         {
            return null;
         }

         return AuthFile.OpenRead(stFile);
      }

      /// <summary>
      /// Doubles single quotes so the value can sit inside a quoted SQL literal, so it's becomes
      /// it''s. Callers must still add the enclosing quotes themselves.
      /// </summary>
      protected static string ToSql(string st)
      {
         Debug.Assert(st != null);

         return st.Replace("'", "''");
      }

      /// <summary>
      /// The "B" format puts braces around the hyphenated digits. Every Guid lookup in this class
      /// relies on rows stored in this same form.
      /// </summary>
      protected static string ToSql(Guid guid)
      {
         return ToSql(guid.ToString("B"));
      }

      protected static string ToSql(Version version)
      {
         Debug.Assert(version != null);

         return ToSql(version.ToString());
      }

      /// <summary>
      /// The pattern gives year-month-day, a T, hours:minutes:seconds, and the UTC offset. Cultures
      /// whose time separator is not a colon get a cloned format with ":" forced, so stored text
      /// always uses colons.
      /// </summary>
      protected static string ToSql(DateTime dt)
      {
         if (CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator != ":")
         {
            DateTimeFormatInfo formatInfo = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            formatInfo.TimeSeparator = ":";
            return ToSql(dt.ToString("yyyy-MM-ddTHH:mm:sszzz", formatInfo));
         }
         return ToSql(dt.ToString("yyyy-MM-ddTHH:mm:sszzz"));
      }

      /// <summary>
      /// Formats with the invariant culture, so culture-specific number formatting never changes
      /// the stored text.
      /// </summary>
      protected static string ToSql(int n)
      {
         return ToSql(n.ToString(CultureInfo.InvariantCulture));
      }

      protected static string ToSql(CultureInfo culture)
      {
         Debug.Assert(culture != null);

         return ToSql(culture.Name);
      }

      /// <summary>
      /// Empty or unparseable text yields DateTime.MinValue instead of throwing. Parsing follows
      /// the current culture.
      /// </summary>
      protected static DateTime ToDateTime(string st)
      {
         DateTime dt = DateTime.MinValue;

         if(!string.IsNullOrEmpty(st))
         {
            DateTime.TryParse(st, out dt);
         }

         return dt;
      }

      /// <summary>
      /// Only empty text maps to Guid.Empty; malformed text still throws.
      /// </summary>
      protected static Guid ToGuid(string st)
      {
         if(string.IsNullOrEmpty(st))
         {
            return Guid.Empty;
         }

         return new Guid(st);
      }

      protected static Version ToVersion(string st)
      {
         if(string.IsNullOrEmpty(st))
         {
            return new Version(0, 0, 0, 0);
         }

         return new Version(st);
      }

      /// <summary>
      /// Empty text maps to -1; non-numeric text still throws from int.Parse.
      /// </summary>
      protected static int ToInt(string st)
      {
         if (string.IsNullOrEmpty(st))
         {
            return -1;
         }

         return int.Parse(st);
      }

      protected static CultureInfo ToCultureInfo(string st)
      {
         if(string.IsNullOrEmpty(st))
         {
            return CultureInfo.InvariantCulture;
         }

         return new CultureInfo(st);
      }

      /// <summary>
      /// Reads the schema script embedded in this assembly. If the resource name does not match,
      /// the stream is null and the StreamReader constructor throws.
      /// </summary>
      private string GetDataDefinition()
      {
         string stDataDefinition = string.Empty;

         using(StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("PELTELOR.ElreVia.PackageManagement.Resources.SqlCreateDb.sql")))
         {
            stDataDefinition = sr.ReadToEnd();
         }

         return stDataDefinition;
      }

      /// <summary>
      /// Set only by the constructor, to the FileStorage subfolder; every stored file name is
      /// resolved against it.
      /// </summary>
      private string _stFileStorageFolder;
      /// <summary>
      /// The one long-lived connection, holding the open transaction; it is null after Dispose.
      /// </summary>
      private SQLiteConnection _conn;
   }
}
