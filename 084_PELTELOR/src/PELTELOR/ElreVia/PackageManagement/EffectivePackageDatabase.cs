/*
 * Records package installations in a SQLite database plus a folder of stored files, and removes
 * them again. AddInstallation zips the package's directory into that folder and stores its texts
 * and icon. It then inserts the PACKAGE_INSTALLATIONS row, reads its key back and writes each side
 * table against that key: origin, components, profiles, directories, hide flag, build and hash.
 * DeleteInstallation walks the same tables and files to remove them. Reference counters and item
 * checksums are kept per item kind and data id, and several methods take fallback kinds that are
 * tried or cleared alongside the main one.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PackageManagement
{
    ////////////////////////////////////////////////////////////////////////
    // EffectivePackageDatabase
    // This class manages a package database that is built from a
    // SQLite database and some files in an underlying file system, 
    // representing the package database.
    ////////////////////////////////////////////////////////////////////////
    class EffectivePackageDatabase: AbstractPackageDatabase
    {
        /// <summary>
        /// One copy buffer shared by every instance and every AddFileStorageData call; each read
        /// fills at most its whole length before those bytes are written out.
        /// </summary>
        private static readonly byte[] BUFFER = new byte[1024768];

        ////////////////////////////////////////
        // Construction and finalization

        public EffectivePackageDatabase()
        {
        }

        ////////////////////////////////////////
        // Operations

        internal override string AddInstallation(IPackageInstallationContext context)
        {
            // Both checks run before anything is written, so a null context or a closed connection
            // leaves neither files nor rows behind.
            if (context == null)
                throw new ArgumentNullException("context");
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            // Store filesystem stuff
            string stPackageBaseDir = ((Package)context.Package).BaseDirectory;
            // The package directory is zipped into the file store first, and the returned
            // reference goes into package_file. The casts to Package here, and to IPackage3 and
            // IPackageInstallationContext4 below, are unchecked, so a context or package of
            // another type throws InvalidCastException part-way through.
            string stPackageFile = this.AddPackageFile(stPackageBaseDir);

            // Store simple data stuff
            string stTimestampSql = ToSql(context.Timestamp);
            string stIdSql = ToSql(context.Package.Id);
            string stVersionSql = ToSql(context.Package.Version);
            // Each localized text becomes a STRINGS row plus its translations, and only that row's
            // key goes into the installation row; a null text yields ToSql("0") as its reference.
            string stNameRef = AddString(context.Package.Name);
            string stVendorRef = AddString(context.Package.Vendor);
            string stCopyrightRef = AddString(context.Package.Copyright);
            string stDescriptionRef = AddString(context.Package.Description);
            // The icon is saved as its own stored file; with no icon the reference is ToSql of an
            // empty string.
            string stIconRef = AddIcon(context.Package.Icon);
            string stInstallerVersionSql = ToSql(context.Package.RequiredInstallerVersion);
            string stSql = String.Format(
                "INSERT INTO PACKAGE_INSTALLATIONS (package_file, timestamp, cached_id, cached_version, cached_name, cached_vendor, cached_copyright, cached_description, cached_icon, cached_required_installer_version) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}');",
                stPackageFile, stTimestampSql, stIdSql, stVersionSql, stNameRef, stVendorRef, stCopyrightRef, stDescriptionRef, stIconRef, stInstallerVersionSql
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
            // The INSERT does not return the new key, so the row is found again by its cached id
            // and version. Every later row for this installation is tied to this key, and
            // DeleteInstallation removes them by the same key.
            stSql = String.Format(
                "SELECT key FROM PACKAGE_INSTALLATIONS WHERE cached_id='{0}' AND cached_version='{1}';",
                stIdSql, stVersionSql
            );
            string stKey = this.ExecuteSingleKeyQuery(stSql);
            Debug.Assert(stKey != null);

            //Store cloud origin of package
            string stOriginURL = string.Empty;
            // A package without an origin URL still gets a PACKAGE_ORIGIN row, with an empty url.
            if (((IPackage3)context.Package).OriginURL != null)
            {
                stOriginURL = ((IPackage3)context.Package).OriginURL;
            }

            string stSKUNumber = string.Empty;
            if (((IPackage3)context.Package).StoreInfo != null)
            {
                stSKUNumber = ((IPackage3)context.Package).StoreInfo.SKUNumber;
                // Only for store packages: if ReminderDate still has DateTime.MaxValue's year
                // (9999), it is set to 14 days from now. Any other date is kept, so a later store
                // install does not move it.
                if (OptionHelper.ReminderDate.Year == DateTime.MaxValue.Year)
                {
                    OptionHelper.ReminderDate = DateTime.Now.AddDays(14);
                }
            }
            stOriginURL = ToSql(stOriginURL);
            // SKUNumber can be null even when StoreInfo is present; it is then stored as an empty
            // string.
            stSKUNumber = ToSql(stSKUNumber ?? string.Empty);
            stSql = string.Format("INSERT INTO PACKAGE_ORIGIN (key, url, sku_number) VALUES ('{0}', '{1}', '{2}');", stKey, stOriginURL, stSKUNumber);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Store selected components
            foreach (int nId in context.GetSelectedComponents())
            {
                // One SELECTED_COMPONENTS row per selected component id; an empty selection writes
                // none.
                string stIdRef = ToSql(nId);
                stSql = String.Format(
                    "INSERT INTO SELECTED_COMPONENTS (selected_component_id, package_installation_key) VALUES ('{0}', '{1}');",
                    stIdRef, stKey
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
            }

            // Store selected target profiles
            foreach (string s in context.GetSelectedTargetProfiles())
                this.AddTargetProfile(stKey, s);

            // Store target directories
            ITargetDirectoryDefinition[] targDirs = context.Package.GetTargetDirectoryDefinitions();
            // A null definitions array writes nothing. A definition whose GetTargetDirectory
            // returns null is skipped, so only directories the context chose a value for are
            // stored.
            if (targDirs != null)
            {
                foreach (ITargetDirectoryDefinition def in targDirs)
                {
                    string stTargSelected = context.GetTargetDirectory(def.Id);
                    if (stTargSelected != null)
                    {
                        stTargSelected = ToSql(stTargSelected);
                        string stTargIdRef = ToSql(def.Id);
                        stSql = String.Format(
                            "INSERT INTO TARGET_DIRECTORIES (target_directory_id, target_directory, package_installation_key) VALUES ('{0}', '{1}', '{2}');",
                            stTargIdRef, stTargSelected, stKey
                        );
                        DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
                    }
                }
            }

            // String.Format writes the bool as "True" or "False", so hide_in_ui holds that text.
            bool bHide = ((IPackageInstallationContext4)context).HideInUI;
            stSql = String.Format(
                "INSERT INTO PACKAGE_HIDE (package_installation_key, hide_in_ui) VALUES ('{0}', '{1}');",
                stKey, bHide);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // insert Build
            string stBuild = (context.Package is IPackage5) ? ((IPackage5)context.Package).Build : string.Empty;
            // Packages that don't implement IPackage5, and those with a null or empty build, get a
            // row with an empty build, so each installation added here has one PACKAGE_BUILD row.
            if (String.IsNullOrEmpty(stBuild))
            {
                stBuild = string.Empty;
            }
            stBuild = ToSql(stBuild);
            stSql = string.Format("INSERT INTO PACKAGE_BUILD (package_installation_key, build) VALUES ('{0}', '{1}');", stKey, stBuild);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // insert Hash
            string stHash = (context is IPackageInstallationContext6) ? ((IPackageInstallationContext6)context).PackageHash : string.Empty;
            // The hash follows the same rule: a context that doesn't implement
            // IPackageInstallationContext6, or has no hash, stores an empty string.
            if (String.IsNullOrEmpty(stHash))
            {
                stHash = string.Empty;
            }
            stHash = ToSql(stHash);
            stSql = string.Format("INSERT INTO PACKAGE_HASH (package_installation_key, hash) VALUES ('{0}', '{1}');", stKey, stHash);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            return stKey;
        }


        /// <summary>
        /// Adds a (package key, display name) pair only when the identical pair isn't stored yet,
        /// so repeated calls add no duplicates; null arguments count as empty strings.
        /// </summary>
        internal override void AddLibraryInfo(string stKey, string displayName)
        {
            stKey = ToSql(stKey ?? string.Empty);
            displayName = ToSql(displayName ?? string.Empty);
            string stSql = string.Format(
                "SELECT count(*) FROM PACKAGE_LIBRARY WHERE package_key='{0}' and display_name='{1}';",
                stKey, displayName
            );
            bool entryFound = false;
            DatabaseExtensions.ExecuteQueryAllRows(this.Connection, stSql,
                (reader) =>
                {
                    // count(*) yields one row; its value is parsed from its string form, and any
                    // count above zero means the pair exists.
                    int cnt = int.Parse(reader.GetValue(0).ToString());
                    entryFound = (cnt > 0);
                });

            if (entryFound == false)
            {
                stSql = string.Format(
                 "INSERT INTO PACKAGE_LIBRARY (package_key, display_name) VALUES ('{0}', '{1}');",
                 stKey, displayName
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
            }
        }

        /// <summary>
        /// Same check-then-insert as AddLibraryInfo, matching on key, GUID and version together, so
        /// the same plugin at a new version gets its own row.
        /// </summary>
        internal override void AddPluginInfo(string stKey, string guid, string version)
        {
            stKey = ToSql(stKey ?? string.Empty);
            guid = ToSql(guid ?? string.Empty);
            version = ToSql(version ?? string.Empty);
            string stSql = string.Format(
            "SELECT count(*) FROM PACKAGE_PLUGIN WHERE package_key='{0}' and plugin_guid='{1}' and plugin_version='{2}';",
            stKey, guid, version
           );
            bool entryFound = false;
            DatabaseExtensions.ExecuteQueryAllRows(this.Connection, stSql,
                (reader) =>
                {
                    int cnt = int.Parse(reader.GetValue(0).ToString());
                    entryFound = (cnt > 0);
                });

            if (entryFound == false)
            {
                stSql = String.Format(
                    "INSERT INTO PACKAGE_PLUGIN (package_key, plugin_guid, plugin_version) VALUES ('{0}', '{1}', '{2}');",
                    stKey, guid, version
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
            }
        }

        /// <summary>
        /// Unlike the library and plugin methods this inserts unconditionally, so adding the same
        /// profile twice stores two rows. A null key becomes an empty string, while stProfile goes
        /// to ToSql as given.
        /// </summary>
        internal override void AddTargetProfile(string stKey, string stProfile)
        {
            stKey = ToSql(stKey ?? string.Empty);
            string stRef = ToSql(stProfile);
            string stSql = String.Format(
                "INSERT INTO SELECTED_TARGET_PROFILES (selected_target_profile, package_installation_key) VALUES ('{0}', '{1}');",
                stRef, stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }

        /// <summary>
        /// Order matters here. The PACKAGE_INSTALLATIONS row is read for its file and string
        /// references before that row is deleted further down. Deleting it first would lose those
        /// references and leave the zip, the icon file and the strings behind.
        /// </summary>
        internal override void DeleteInstallation(string stKey)
        {
            if (stKey == null)
                throw new ArgumentNullException("stKey");
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            string stSql;
            stKey = ToSql(stKey);

            // Delete target directories
            stSql = String.Format(
                "DELETE FROM TARGET_DIRECTORIES WHERE package_installation_key='{0}';",
                stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete selected target profiles
            stSql = String.Format(
                "DELETE FROM SELECTED_TARGET_PROFILES WHERE package_installation_key='{0}';",
                stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete selected components
            stSql = String.Format(
                "DELETE FROM SELECTED_COMPONENTS WHERE package_installation_key='{0}';",
                stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete filesystem and String stuff
            stSql = String.Format(
                "SELECT package_file, cached_name, cached_vendor, cached_copyright, cached_description, cached_icon FROM PACKAGE_INSTALLATIONS WHERE key='{0}';",
                stKey
            );
            // Only the first matching row is read. The package file and icon references are read
            // with GetString; the four text keys go through GetValue().ToString(), which works
            // whatever type those columns hold.
            DatabaseExtensions.ExecuteQueryFirstRow(this.Connection, stSql,
                delegate(SQLiteDataReader reader)
                {
                    string stFileKey = reader.GetString(0);
                    string stNameKey = reader.GetValue(1).ToString();
                    string stVendorKey = reader.GetValue(2).ToString();
                    string stCopyrightKey = reader.GetValue(3).ToString();
                    string stDescriptionKey = reader.GetValue(4).ToString();
                    string stIconKey = reader.GetString(5);
                    // The zip and icon files are removed from the file store, and each text's
                    // STRINGS row and translations are removed by key.
                    DeleteFileStorageData(stFileKey);
                    DeleteString(stNameKey);
                    DeleteString(stVendorKey);
                    DeleteString(stCopyrightKey);
                    DeleteString(stDescriptionKey);
                    DeleteFileStorageData(stIconKey);
                }
            );


            // Delete origin
            stSql = String.Format(
                "DELETE FROM PACKAGE_ORIGIN WHERE key='{0}';",
                stKey
            );
            // Side tables are cleared by key whether or not the installation row existed, so a key
            // left with partial data is still cleaned up.
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete plugin
            stSql = String.Format(
                "DELETE FROM PACKAGE_PLUGIN WHERE package_key='{0}';",
                stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete library
            stSql = String.Format(
                "DELETE FROM PACKAGE_LIBRARY WHERE package_key='{0}';",
                stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete installation record
            stSql = String.Format(
                "DELETE FROM PACKAGE_INSTALLATIONS WHERE key='{0}';",
                stKey
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete hide flag
            stSql = String.Format(
                "DELETE FROM PACKAGE_HIDE WHERE package_installation_key='{0}';",
                stKey);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete Build
            stSql = string.Format("DELETE FROM PACKAGE_BUILD WHERE package_installation_key='{0}';", stKey);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Delete Hash
            stSql = string.Format("DELETE FROM PACKAGE_HASH WHERE package_installation_key='{0}';", stKey);
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }



        /// <summary>
        /// Inserts a new counter row with the given starting count, stored as quoted text; it does
        /// not look for an existing row with the same kind and id.
        /// </summary>
        internal override void InitializeReferenceCounter(string stItemKind, string stItemDataId, int nRefCount)
        {
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);
            string stRefCount = ToSql(nRefCount);
            string stSql = String.Format(
                "INSERT INTO REFERENCE_COUNTERS (item_kind, item_data_id, ref_count) VALUES ('{0}', '{1}', '{2}');",
                stItemKind, stItemDataId, stRefCount
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }

        /// <summary>
        /// Removes the counter under stItemKind and then under each fallback kind in turn, so
        /// afterwards no row for this data id remains under any of them; kinds without a row delete
        /// nothing.
        /// </summary>
        internal override void DeleteReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stSql = "DELETE FROM REFERENCE_COUNTERS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stBestFitSql = String.Format(stSql,
                stItemKind, stItemDataId
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stBestFitSql);

            foreach (string s in possibleItemKinds)
            {
                stBestFitSql = String.Format(stSql,
                    ToSql(s), stItemDataId
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stBestFitSql);
            }
        }


        /// <summary>
        /// The counter is looked up under stItemKind first. Only when that yields nothing are the
        /// fallback kinds tried in order, and the first with a value becomes the kind the UPDATE
        /// targets. Example: kind "A" has no row and fallbacks are {"B","C"}; B holds "2", so B's
        /// row becomes "3" and C is never queried.
        /// </summary>
        internal override void IncrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stSql = "SELECT ref_count FROM REFERENCE_COUNTERS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stBestFitSql = String.Format(stSql,
                stItemKind, stItemDataId
            );
            string stRefCount = this.ExecuteSingleKeyQuery(stBestFitSql);
            if (String.IsNullOrEmpty(stRefCount))
            {
                foreach (string s in possibleItemKinds)
                {
                    stBestFitSql = String.Format(stSql,
                        ToSql(s), stItemDataId
                    );
                    stRefCount = this.ExecuteSingleKeyQuery(stBestFitSql);
                    if (!String.IsNullOrEmpty(stRefCount))
                    {
                        stItemKind = ToSql(s);
                        break;
                    }
                }
            }

            Debug.Assert(stRefCount != null);

            // If no kind has a row, stRefCount is null and Int32.Parse throws
            // ArgumentNullException before anything is written.
            int nRefCount = Int32.Parse(stRefCount);
            ++nRefCount;
            stRefCount = ToSql(nRefCount);

            // The new count is written back as a quoted string, the same form
            // InitializeReferenceCounter uses.
            string stUpdateSql = String.Format(
                "UPDATE REFERENCE_COUNTERS SET ref_count='{0}' WHERE item_kind='{1}' AND item_data_id='{2}';",
                stRefCount, stItemKind, stItemDataId
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stUpdateSql);
        }


        /// <summary>
        /// Same lookup and fallback order as IncrementReferenceCounter, but subtracting one.
        /// </summary>
        internal override void DecrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stSql = "SELECT ref_count FROM REFERENCE_COUNTERS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stBestFitSql = String.Format(stSql,
                stItemKind, stItemDataId
            );
            string stRefCount = this.ExecuteSingleKeyQuery(stBestFitSql);
            if (String.IsNullOrEmpty(stRefCount))
            {
                foreach (string s in possibleItemKinds)
                {
                    stBestFitSql = String.Format(stSql,
                        ToSql(s), stItemDataId
                    );
                    stRefCount = this.ExecuteSingleKeyQuery(stBestFitSql);
                    if (!String.IsNullOrEmpty(stRefCount))
                    {
                        stItemKind = ToSql(s);
                        break;
                    }
                }
            }

            Debug.Assert(stRefCount != null);

            int nRefCount = Int32.Parse(stRefCount);
            // No lower bound is applied: a count of 1 becomes 0 and a count of 0 becomes -1, and
            // the row is kept in both cases.
            --nRefCount;
            stRefCount = ToSql(nRefCount);

            string stUpdateSql = String.Format(
                "UPDATE REFERENCE_COUNTERS SET ref_count='{0}' WHERE item_kind='{1}' AND item_data_id='{2}';",
                stRefCount, stItemKind, stItemDataId
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stUpdateSql);
        }





        /// <summary>
        /// Updates the existing row for this exact kind and id, otherwise inserts one. Unlike
        /// ForgetRememberedChecksum, no fallback kinds are consulted.
        /// </summary>
        internal override void RememberItemChecksum(string stItemKind, string stItemDataId, string stChecksum)
        {
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);
            Debug.Assert(stChecksum != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);
            stChecksum = ToSql(stChecksum);

            string stSql = String.Format(
                "SELECT key FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';",
                stItemKind, stItemDataId
            );
            string stKey = this.ExecuteSingleKeyQuery(stSql);
            if (stKey != null)
            {
                // Update
                stSql = String.Format(
                    "UPDATE ITEM_CHECKSUMS SET checksum='{0}' WHERE item_kind='{1}' AND item_data_id='{2}';",
                    stChecksum, stItemKind, stItemDataId
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
            }
            else
            {
                // Create new
                stSql = String.Format(
                    "INSERT INTO ITEM_CHECKSUMS (item_kind, item_data_id, checksum) VALUES ('{0}', '{1}', '{2}');",
                    stItemKind, stItemDataId, stChecksum
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
            }
        }


        /// <summary>
        /// Deletes checksum rows under the main kind and under every fallback kind, as
        /// DeleteReferenceCounter does for counters.
        /// </summary>
        internal override void ForgetRememberedChecksum(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stSql = "DELETE FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stBestFitSql = String.Format(stSql,
                stItemKind, stItemDataId
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stBestFitSql);
            foreach (string s in possibleItemKinds)
            {
                stBestFitSql = String.Format(stSql,
                    ToSql(s), stItemDataId
                );
                DatabaseExtensions.ExecuteNonQuery(this.Connection, stBestFitSql);
            }
        }


        /// <summary>
        /// The log text is not stored in LOGS itself. It is written to a new file in the file
        /// store, and LOGS keeps that file's reference along with the key, action and timestamp.
        /// </summary>
        internal override void AddLog(string stKey, string stAction, DateTime dtTimestamp, string stLogInformation)
        {
            if (stKey == null)
                throw new ArgumentNullException("stKey");
            if (stAction == null)
                throw new ArgumentNullException("stAction");
            if (stLogInformation == null)
                throw new ArgumentNullException("stLogInformation");
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");

            stKey = ToSql(stKey);
            stAction = ToSql(stAction);
            string stTimestampRef = ToSql(dtTimestamp);

            string stStreamRef;
            using (MemoryStream ms = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(ms))
            {
                // StreamWriter writes UTF-8 without a byte-order mark by default. Flush pushes the
                // buffered text into the memory stream, and rewinding to 0 lets AddFileStorageData
                // copy from the start; without either step the stored file would be empty.
                writer.Write(stLogInformation);
                writer.Flush();
                ms.Position = 0;
                stStreamRef = this.AddFileStorageData(ms);
            }

            string stSql = String.Format(
                "INSERT INTO LOGS (package_installation_key, action, timestamp, log_file) VALUES ('{0}', '{1}', '{2}', '{3}');",
                stKey, stAction, stTimestampRef, stStreamRef
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }

        ////////////////////////////////////////
        // Database stuff

        private string AddIcon(System.Drawing.Icon icon)
        {
            // A missing icon yields ToSql of an empty string instead of a file reference, and no
            // file is created.
            if (icon == null)
                return ToSql(String.Empty);

            using (MemoryStream ms = new MemoryStream())
            {
                icon.Save(ms);
                // AddFileStorageData reads from the current position, so the stream is rewound
                // after Save.
                ms.Position = 0;
                return this.AddFileStorageData(ms);
            }
        }

        /// <summary>
        /// Copies the stream from its current position to its end into a new file. The file is
        /// named by a fresh GUID in the default hyphenated 36-character form, and that name, passed
        /// through ToSql, is the reference stored in the database.
        /// </summary>
        private string AddFileStorageData(Stream stream)
        {
            Debug.Assert(stream != null);

            // Copy stream to physical file
            string stFileRef = System.Guid.NewGuid().ToString();
            using (Stream outStream = AuthFile.Create(Path.Combine(this.FileStorageFolder, stFileRef)))
            {
                int nRead;
                // Read returns 0 only at the end of the stream, and each pass writes exactly the
                // nRead bytes received, so a short last read is copied correctly.
                while ((nRead = stream.Read(BUFFER, 0, BUFFER.Length)) > 0)
                    outStream.Write(BUFFER, 0, nRead);
            }

            // Create SQL file reference
            return ToSql(stFileRef);
        }

        /// <summary>
        /// Null references, and references whose file no longer exists, are ignored, so deleting
        /// the same data twice does not fail here.
        /// </summary>
        private void DeleteFileStorageData(string st)
        {
            if (st == null)
                return;

            string stFile = Path.Combine(this.FileStorageFolder, st);
            if( !AuthFile.Exists(stFile) )
                return;

            DirectoryOperation.DeleteFileSync(stFile);
        }

        /// <summary>
        /// Returns the STRINGS key for the text; a null text stores nothing and returns ToSql("0").
        /// </summary>
        private string AddString(ILocalizedString lst)
        {
            if (lst == null)
                return ToSql("0");

            Debug.Assert(this.Connection != null);

            // First, create a temporary string
            string stTemp = ToSql(System.Guid.NewGuid());
            string stNeutral = ToSql(lst.NeutralString);
            string stSql = String.Format(
                "INSERT INTO STRINGS (dummy, text) VALUES ('{0}', '{1}');",
                stTemp, stNeutral
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            // Second, fetch reference of temporary string
            stSql = String.Format(
                "SELECT key FROM STRINGS WHERE dummy='{0}';",
                stTemp
            );
            string stNeutralRef = this.ExecuteSingleKeyQuery(stSql);

            // Third, add translations to string reference
            Debug.Assert(stNeutralRef != null);
            // With no defined cultures only the neutral text is stored; otherwise each culture
            // gets one LOCALIZED_STRINGS row pointing at the neutral row's key.
            if (lst.DefinedCultures != null)
            {
                foreach ( CultureInfo culture in lst.DefinedCultures )
                {
                    string stCulture = ToSql(culture);
                    string stText = ToSql(lst.GetLocalizedString(culture));
                    stSql = String.Format(
                        "INSERT INTO LOCALIZED_STRINGS (string_key, culture, text) VALUES ('{0}', '{1}', '{2}');",
                        stNeutralRef, stCulture, stText
                    );
                    DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
                }
            }

            return stNeutralRef;
        }

        /// <summary>
        /// Removes the neutral row and all its translations. st is used without ToSql, as it
        /// arrives straight from the columns read in DeleteInstallation.
        /// </summary>
        private void DeleteString(string st)
        {
            if (st == null)
                return;

            Debug.Assert(this.Connection != null);

            string stSql = String.Format(
                "DELETE FROM STRINGS WHERE key='{0}';",
                st
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);

            stSql = String.Format(
                "DELETE FROM LOCALIZED_STRINGS WHERE string_key='{0}';",
                st
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }

        /// <summary>
        /// Zips the whole tree under stBaseDir into one stored file named by a GUID in braces ("B")
        /// format, and returns that name through ToSql.
        /// </summary>
        private string AddPackageFile(string stBaseDir)
        {
            Debug.Assert(stBaseDir != null);

            // Collect files to pack into ZIP
            List<string> names = new List<string>();
            List<string> files = new List<string>();
            // names gets each file's path relative to stBaseDir, used as its name inside the zip;
            // files gets its full path, in matching order.
            CollectZipContents(String.Empty, stBaseDir, names, files);

            // Create new zip file
            string stZipFileName = System.Guid.NewGuid().ToString("B");
            AuthFile.PackIntoZip(Path.Combine(this.FileStorageFolder, stZipFileName),
                files.ToArray(), names.ToArray(), 0);

            // Return file reference
            return ToSql(stZipFileName);
        }

        /// <summary>
        /// Lists files depth-first, extending the relative prefix with each directory name.
        /// Example: a base holding a.txt and sub/b.txt gives the names "a.txt" and "sub" +
        /// separator + "b.txt". Empty directories add no entries.
        /// </summary>
        private static void CollectZipContents(
            string stSrcBase,
            string stSrcCurrent,
            List<string> names,
            List<string> files
        )
        {
            Debug.Assert(stSrcBase != null);
            Debug.Assert(stSrcCurrent != null);
            Debug.Assert(names != null);
            Debug.Assert(files != null);

            // Add files to lists
            foreach (string f in Directory.GetFiles(stSrcCurrent))
            {
                names.Add(Path.Combine(stSrcBase, Path.GetFileName(f)));
                files.Add(f);
            }

            // Recursively descend into subdirectories
            foreach (string d in Directory.GetDirectories(stSrcCurrent))
            {
                CollectZipContents(Path.Combine(stSrcBase, Path.GetFileName(d)),
                    d, names, files
                );
            }
        }


        /// <summary>
        /// Elevation is needed exactly when Common.WriteAccess reports no write access to
        /// PackageDBFolder.
        /// </summary>
        internal override bool DoesRequireElevation()
        {
            return !Common.WriteAccess(this.PackageDBFolder);
        }

        /// <summary>
        /// Inserts one RECORDED_SUCCESSFUL_INSTALLATION_STEPS row for the key on each call, with no
        /// duplicate check.
        /// </summary>
        internal override void SetRecordSuccessfulInstallationSteps(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            string stSql = string.Format(
                "INSERT INTO RECORDED_SUCCESSFUL_INSTALLATION_STEPS (package_installation_key) VALUES ('{0}');",
                ToSql(key)
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }

        /// <summary>
        /// key, itemKind and itemDataId are required; a null target profile or call data value is
        /// stored as an empty string.
        /// </summary>
        internal override void AddSuccessfulInstallationStep(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (itemKind == null)
                throw new ArgumentNullException("itemKind");
            if (itemDataId == null)
                throw new ArgumentNullException("itemDataId");
            if (this.Connection == null)
                throw new ObjectDisposedException("PackageDatabase");
   
            string stSql;

            string stKind = ToSql(itemKind);
            string stItemDataId = ToSql(itemDataId);
            string stTargetProfile = ToSql( targetProfile ?? string.Empty );
            string stCallDataValue = ToSql( callDataValue ?? string.Empty );
            stSql = string.Format(
                "INSERT INTO SUCCESSFUL_INSTALLATION_STEPS (package_installation_key, item_kind, item_data_id, target_profile, call_data_value) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}');",
                ToSql(key), stKind, stItemDataId, stTargetProfile, stCallDataValue
            );
            DatabaseExtensions.ExecuteNonQuery(this.Connection, stSql);
        }
    }
}
