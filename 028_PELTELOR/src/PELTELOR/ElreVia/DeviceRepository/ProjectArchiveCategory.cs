/*
 * Packs the installed device descriptions that the open projects use into a project archive, and
 * restores them from one. Collecting item ids walks the device objects of every loaded project and
 * matches each against the installed descriptions. Each match becomes a text id of five fields
 * joined by a five-space separator. Saving parses that id back, finds the description's folder in
 * its repository, zips the folder into a temp file and copies the zip into the caller's stream.
 * Extracting writes the stream to a temp zip, unpacks it into a temp folder and compares CRC32
 * checksums against the installed files. It then asks the notify handler whether to overwrite, and
 * imports device.xml without saving the device cache. The static _htInserted table remembers what
 * was already extracted, and FinishArchiveItems saves the cache and clears that table, so it is
 * expected after each batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using System.Threading;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Class responsible for project archiving.
	/// </summary>
	[TypeGuid("{0C63867F-2B92-4c54-9F06-A94C6A675069}")]
	public class ProjectArchiveCategory : IProjectArchiveCategory2
	{
        /// <summary>
        /// Field separator inside archive item ids, made of five spaces. RemoveSpaces deletes this
        /// run from every field before the id is built, so the IndexOf searches in the
        /// Get*FromItemId helpers only find real separators.
        /// </summary>
        private const string SPACES = "     ";
        /// <summary>
        /// Compared with the full zip entry name, so only a device.xml at the top level of the
        /// archive entry is found.
        /// </summary>
        private const string DEVICE_FILE = "device.xml";

        /// <summary>
        /// Keyed by the device-name field of the item id, with a value of {id, version} for the
        /// first extraction of that name in the current run. It is static, so all instances share
        /// it until FinishArchiveItems clears it.
        /// </summary>
        private static LDictionary<string, string[]> _htInserted = new LDictionary<string, string[]>();

		#region IProjectArchiveCategory Members

		///<summary>Gets the name of the archive category which will be displayed in the UI.</summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryName");}
		}

		///<summary>Gets the description of the archive category which will be displayed in the UI.</summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryDescription");}
		}

		///<summary>Gets a value indicating whether the category will be checked in new archiving dialogs.</summary>
		public bool SelectByDefault
		{
		    get { return true; }
		}

		///<summary>Gets an enumerator for archive item IDs which are part of the category.</summary>
		///<remarks>Each archive item has a unique client defined ID. This id is used to determine the archive item which should saved.</remarks>
        ///<param name="nProjectHandle">The project handle given by the called to get the archive item list.</param>
		///<returns>An enumerator of the archive item IDs.</returns>
		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
		    // Only the primary project gets items; any other handle gets an empty list, although
		    // the loop below then scans every loaded project.
		    if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
                {return new string[0];}

			LList<string> stArchiveIDs = new LList<string>();
            // The installed descriptions are fetched once and reused for every device object
            // below.
            IDeviceCollection colAllDevices = APEnvironment.DeviceRepository.GetAllDevices();
		    
            foreach (IProject prj in APEnvironment.Engine.Projects.Projects)
            {
                foreach (Guid id in APEnvironment.ObjectMgr.GetAllObjects(prj.Handle))
                {
                    IMetaObjectStub pStub = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, id);
                    if (pStub == null)
                        continue;
                    // The stub's type is checked before GetObjectToRead loads the object, so
                    // non-device objects are never read.
                    if (!typeof(IDeviceObject).IsAssignableFrom(pStub.ObjectType))
                        continue;
                    IMetaObject pMO = APEnvironment.ObjectMgr.GetObjectToRead(prj.Handle, id);
                    if (pMO == null)
                        continue;
                    // The loaded object is checked again because the stub type and the instance
                    // type are taken from different sources.
                    if (!typeof(IDeviceObject).IsAssignableFrom(pMO.Object.GetType()))
                        continue;
                    
                    IDeviceObject deviceObject = (IDeviceObject)pMO.Object;
                    // Objects with an empty namespace and module identifications produce no
                    // archive item.
                    if (deviceObject.Namespace == Guid.Empty)
                        continue;
                    if (deviceObject.DeviceIdentification is IModuleIdentification)
                        continue;

                    IDeviceIdentification devIdent = deviceObject.DeviceIdentification;
                    // IDeviceObject5 exposes the identification without simulation, so the archive
                    // refers to the real device rather than its simulated form.
                    if (deviceObject is IDeviceObject5)
                    {
                        devIdent = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;
                    }
                    // A description matches on name, id and version. The type is not compared here
                    // but is written into the id, so it can narrow the search when the item is
                    // saved or extracted.
                    foreach (IDeviceDescription description in colAllDevices)
                    {
                        if (description.DeviceInfo.Name == deviceObject.DeviceInfo.Name &&
                            description.DeviceIdentification.Id == devIdent.Id &&
                            description.DeviceIdentification.Version == devIdent.Version)
                        {
                            // Example: name "PLC A", id "1234", version "3.5" and type 4096 give
                            // "PLC A     1234     3.5     4096     .zip". The trailing ".zip"
                            // field puts a fourth separator after the type, which
                            // GetDeviceTypeFromItemId needs in order to find where the type ends.
                            string stItem = string.Format("{0}     {1}     {2}     {3}     {4}",
                                RemoveSpaces(deviceObject.DeviceInfo.Name),
                                RemoveSpaces(devIdent.Id),
                                RemoveSpaces(devIdent.Version),
                                devIdent.Type.ToString(), 
                                ".zip");
                            // The same device can appear in several projects or objects; Contains
                            // keeps one id per distinct combination.
                            if (!stArchiveIDs.Contains(stItem))
                            {
                                stArchiveIDs.Add(stItem);
                            }
                        }
                    }
                }
            }

		    return stArchiveIDs;

		}

		///<summary>Gets the display name for an archive item.</summary>
		///<param name="stArchiveItemId">The client defined id of the archive item.</param>
		///<returns>The display name of the archive item.</returns>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
		    // The display name is the first field of the id, which is the device name with
		    // five-space runs removed.
		    return GetDeviceNameFromItemId(stArchiveItemId);
		}

		///<summary>Used for cleaning temporary resources after archiving.</summary>
		///<param name="stProjectFilePath">Path and name of the project file.</param>
		///<param name="stArchiveItemIds">The ids of all archive items saved.</param>
		public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
			// Passing null for both repository paths means no target repository is chosen.
			FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
		}

        public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds)
        {
            // Extraction imports with ImportDeviceNoSaveDeviceCache, so the cache is written once
            // here. Clearing _htInserted lets the next extraction run import the same devices
            // again.
            APEnvironment.DeviceRepository.SaveDeviceCache();
            _htInserted.Clear();
        }

        static private string GetDeviceNameFromItemId(string stArchiveItemId)
	    {
            // No separator means the id has no fields, so the whole string is returned as the
            // name.
            int nFirst = stArchiveItemId.IndexOf(SPACES);
            if (nFirst >= 0)
            {
                return stArchiveItemId.Substring(0, nFirst);
            }
            else
            {
                return stArchiveItemId;
            }
	    }

        static private string GetDeviceIDFromItemId(string stArchiveItemId)
	    {
            int nFirst = stArchiveItemId.IndexOf(SPACES);
            // Example: for "A     B     C", nFirst is 1 and nSecond is 7, so Substring(6, 1)
            // returns "B". If the second separator is missing, the whole id is returned.
            int nSecond = stArchiveItemId.IndexOf(SPACES, nFirst + 1);
            if (nFirst >= 0 && nSecond >= nFirst + SPACES.Length)
            {
                return stArchiveItemId.Substring(nFirst + SPACES.Length, nSecond - nFirst - SPACES.Length);
            }
            else
            {
                return stArchiveItemId;
            }
	    }

        static private string GetDeviceVersionFromItemId(string stArchiveItemId)
	    {
            int nFirst = stArchiveItemId.IndexOf(SPACES);
            int nSecond = stArchiveItemId.IndexOf(SPACES, nFirst + 1);
            // The version is the text between the second and third separators. If either is
            // missing, the whole id is returned.
            int nThird = stArchiveItemId.IndexOf(SPACES, nSecond + 1);
            if (nSecond >= 0 && nThird >= nSecond + SPACES.Length)
            {
                return stArchiveItemId.Substring(nSecond + SPACES.Length, nThird - nSecond - SPACES.Length);
            }
            else
            {
                return stArchiveItemId;
            }
	    }

        static private string GetDeviceTypeFromItemId(string stArchiveItemId)
	    {
            int nFirst = stArchiveItemId.IndexOf(SPACES);
            int nSecond = stArchiveItemId.IndexOf(SPACES, nFirst + 1);
            int nThird = stArchiveItemId.IndexOf(SPACES, nSecond + 1);
            int nFourth = stArchiveItemId.IndexOf(SPACES, nThird + 1);
            // The type is the text between the third and fourth separators. It returns null when
            // absent, which makes the callers' TryParse fail and fall back to -1, meaning "any
            // type".
            if (nThird >= 0 && nFourth >= nThird + SPACES.Length)
            {
                return stArchiveItemId.Substring(nThird + SPACES.Length, nFourth - nThird - SPACES.Length);
            }
            else
            {
                return null;
            }
	    }

        /// <summary>
        /// Percent-encodes a string for use as a folder name. ASCII letters, digits, '_', '-', '.'
        /// and space are kept, and every other character becomes its UTF-8 bytes as uppercase %XX.
        /// For example, "a/b" becomes "a%2Fb" and "ü" becomes "%C3%BC". The doubled capacity is
        /// only an initial size.
        /// </summary>
        static private string EscapeString(string stName)
        {
	        char [] chInput = new char[1];
	        LStringBuilder arese = new LStringBuilder(stName.Length * 2);

	        foreach(char ch in stName)
	        {
		        if(ch>='a' && ch<='z' || ch>='A' && ch<='Z' || ch>='0' && ch<='9' || "_-. ".IndexOf(ch)>=0)
			        arese.Append(ch);
		        else
		        {
			        chInput[0] = ch;
                    foreach (byte b in Encoding.UTF8.GetBytes(chInput))
			        {
				        arese.AppendFormat("%{0:X2}", b);
			        }
		        }
	        }
        	
	        return arese.ToString();
        }

	    /// <summary>
	    /// One 64 KiB buffer is reused by every copy and checksum loop in this class. It is static,
	    /// so all instances use the same array.
	    /// </summary>
	    private static readonly byte[] s_buffer = new byte[65536];

	    ///<summary>Called for saving archive items to an archive file or temp file.</summary>
		///<param name="nProjectHandle">The project handle of primary project.</param>
		///<param name="stArchiveItemId">The archive item id which should be archived.</param>
		///<param name="stream">The stream opened by the calling code. The saving code must write to this stream.</param>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
            IDeviceCollection colAllDevices = APEnvironment.DeviceRepository.GetAllDevices();
            string stDeviceName = GetDeviceNameFromItemId(stArchiveItemId);
            int nType;
            // A missing or non-numeric type field becomes -1, which the search below accepts for
            // any description type.
            if (!Int32.TryParse(GetDeviceTypeFromItemId(stArchiveItemId), out nType))
                nType = -1;
            string stDeviceID = GetDeviceIDFromItemId(stArchiveItemId);
            string stDeviceVersion = GetDeviceVersionFromItemId(stArchiveItemId);

            string stPath = String.Empty;
            foreach (IDeviceDescription description in colAllDevices)
            {
                // Description fields pass through RemoveSpaces before comparison because the id
                // was built from stripped values. The first match wins and ends the loop.
                if (RemoveSpaces(description.DeviceInfo.Name) == stDeviceName)
                {
                    if (nType == -1 ||
                        description.DeviceIdentification.Type == nType)
                    {
                        if (RemoveSpaces(description.DeviceIdentification.Id) == stDeviceID &&
                            RemoveSpaces(description.DeviceIdentification.Version) == stDeviceVersion)
                        {
                            // The static overload looks up the description's own repository source
                            // to build the folder path.
                            stPath = GetDevicePath(description.DeviceIdentification);
                            break;
                        }
                    }
                }
            }

            string stTempFile = string.Empty;
            // When no installed description matches, nothing is written to the caller's stream.
            if (stPath != String.Empty)
            {
                // The folder is read recursively, but each entry is named only by its file name,
                // so the zip is flat. Extraction likewise compares entries against the top level
                // of the installed device folder.
                string[] pFiles = LongPathDirectory.GetFiles(stPath, "*.*", SearchOption.AllDirectories);
                string[] pEntryNames = new string[pFiles.Length];
                for (int i = 0; i < pFiles.Length; ++i)
                {
                    pEntryNames[i] = LongPath.GetFileName(pFiles[i]);
                }

                // GetTempFileName creates an empty file that PackIntoZip then fills.
                stTempFile = System.IO.Path.GetTempFileName();
                try 
                {
                    // If packing fails, the temp file is deleted (ignoring delete errors) and the
                    // original exception is rethrown.
                    AuthFile.PackIntoZip(stTempFile, pFiles, pEntryNames);
                }
                catch
                {
                    try
                    {
                        if (LongPathFile.Exists(stTempFile))
                            LongPathFile.Delete(stTempFile, false, false);
                    }
                    catch {}
                    throw;
                }

                FileStream inStream = null;
                try
                {
                    inStream = FileSystemRepository.OpenRead(stTempFile);
                    int nRead;
                    // The zip bytes are appended to the caller's stream, which stays open because
                    // the caller owns it.
                    while ((nRead = inStream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                    {
                        stream.Write(s_buffer, 0, nRead);
                    }
                }
                finally
                {
                    if(inStream != null)
                        inStream.Close();
                }

            }

            if (stTempFile != null)
            {
                // Deletion is retried up to ten times with 250 ms pauses, about 2.5 s at most, and
                // stops as soon as the file is gone. If it still exists afterwards, the method
                // returns without an error.
                for (int i = 0; i < 10; ++i)
                {
                    if (LongPathFile.Exists(stTempFile))
                        LongPathFile.Delete(stTempFile,false,false);
                    if (!LongPathFile.Exists(stTempFile))
                        break;
                    Thread.Sleep(250);
                }
            }

        }

        /// <summary>
        /// Builds the folder path of a device inside an explicitly chosen repository: &lt;local
        /// path of LocationUrl&gt;\&lt;type&gt;\&lt;escaped id&gt;\&lt;escaped version&gt;\. For
        /// example, type 4096, id "a/b" and version "1.0" give root\4096\a%2Fb\1.0\.
        /// </summary>
        private string GetDevicePath(IRepositorySource source, IDeviceIdentification devId)
        {
            Uri uri = new Uri(source.LocationUrl);
            string stDefaultRepPath = uri.LocalPath;

            string stDeviceName = ProjectArchiveCategory.EscapeString(devId.Id);
            string stVersion = EscapeString(devId.Version);

            return LongPath.Combine(stDefaultRepPath, devId.Type.ToString() + "\\" + stDeviceName + "\\" + stVersion + "\\");
        }

        internal static string GetDevicePath(IDeviceIdentification devId)
        {
            IRepositorySource source;
            // The repository reports which source holds the device. That source's URL, converted
            // to a local path by Uri.LocalPath, is the root of the same folder layout as the
            // instance overload.
            DeviceDescriptionBase device = (DeviceDescriptionBase)APEnvironment.DeviceRepository.GetDevice(devId, out source);

            Uri uri = new Uri(source.LocationUrl);
            string stDefaultRepPath = uri.LocalPath;

            string stDeviceName = ProjectArchiveCategory.EscapeString(devId.Id);
            string stVersion = EscapeString(devId.Version);

            return LongPath.Combine(stDefaultRepPath, devId.Type.ToString() + "\\" + stDeviceName + "\\" + stVersion + "\\");
        }

        /// <summary>
        /// Streams the file through the shared buffer into a CRC32. Extraction compares this value
        /// with the CRC computed while each zip entry is written.
        /// </summary>
        private static long GetFileChecksum(string stPath)
        {
            Crc32 pCRCChecker = new Crc32();
            using (Stream s = FileSystemRepository.OpenRead(stPath))
            {
                int read;
                while ((read = s.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    pCRCChecker.Update(s_buffer, 0, read);
                }
            }
            return pCRCChecker.Value;
        }

        ///<summary>Called for to extract an archived item from archive file to the actual location</summary>
        ///<param name="stProjectFilePath">Path and name of the general project file.</param>
        ///<param name="stArchiveItemId">The id of the archive item which should be extracted.</param>
		///<param name="stream">The stream opened by the calling code. The extraction code should read from this stream.</param>
        ///<param name="notifyHandler">Interface for handling collision alerts</param>
        ///<returns>False if the extraction was cancelled, otherwise true.</returns>
        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
        }

        /// <summary>
        /// Trims the ends and deletes every run of five spaces. For example, "  My   Dev  " becomes
        /// "My   Dev", because a three-space run is kept. A null argument throws.
        /// </summary>
        internal string RemoveSpaces(string stData)
        {
            return stData.Trim().Replace(SPACES, "");   
        }

        /// <summary>
        /// Returns false only when the user cancels the overwrite prompt. Every other path returns
        /// true, including an already handled device, an empty archive entry, an identical
        /// installed device and a declined overwrite.
        /// </summary>
        public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            int nType;
            if (!Int32.TryParse(GetDeviceTypeFromItemId(stArchiveItemId), out nType))
                nType = -1;
            string stDeviceName = GetDeviceNameFromItemId(stArchiveItemId);
            string stDeviceID = GetDeviceIDFromItemId(stArchiveItemId);
            string stDeviceVersion = GetDeviceVersionFromItemId(stArchiveItemId);

            // The repository path may match either a repository name or its location URL. When
            // nothing matches, all installed descriptions are searched and the device path comes
            // from the device's own source.
            IRepositorySource pChosenRepository = FindDeviceRepository(stDeviceRepositoryPath);
            IDeviceCollection colAllDevices;
            if (pChosenRepository != null)
            {
                colAllDevices = APEnvironment.DeviceRepository.GetAllDevices(pChosenRepository);
            }
            else
            {
                colAllDevices = APEnvironment.DeviceRepository.GetAllDevices();
            }
            bool bFoundDevice = false;
            IDeviceDescription knownDevice = null;
            foreach (IDeviceDescription description in colAllDevices)
            {
                if (RemoveSpaces(description.DeviceInfo.Name) == stDeviceName &&
                    RemoveSpaces(description.DeviceIdentification.Id) == stDeviceID &&
                    RemoveSpaces(description.DeviceIdentification.Version) == stDeviceVersion)
                {
                    // A type of -1 from an unparsable id accepts the description whatever its
                    // type.
                    if (description.DeviceIdentification.Type == nType ||
                        nType == -1)
                    {
                        knownDevice = description;
                        string[] devKey;
                        // If this name was already extracted in this run with the same id and
                        // version, the whole item is skipped. A different id or version under the
                        // same name is processed again.
                        if (_htInserted.TryGetValue(stDeviceName, out devKey))
                        {
                            if (devKey[0] == stDeviceID && devKey[1] == stDeviceVersion)
                            {
                                return true;
                            }
                        }
                        // bFoundDevice means an installed copy exists, which later triggers the
                        // checksum comparison and possibly the overwrite prompt.
                        bFoundDevice = true;
                        break;
                    }            
                }
            }

            // Only the first id and version seen for each name are recorded, whether or not the
            // device was installed.
            if(!_htInserted.ContainsKey(stDeviceName))
            {
                _htInserted.Add(stDeviceName, new string[]{stDeviceID, stDeviceVersion});
            }

            string stDeviceZip = null;
            string stExtractPath = null;
            FileStream fs = null;


            {
                try
                {
                    // The temp zip name is derived from the device name, so the same name always
                    // maps to the same temp file. Characters invalid in file names are
                    // percent-escaped or dropped.
                    stDeviceZip = LongPath.Combine(System.IO.Path.GetTempPath(), EscapeDeviceName(stDeviceName) + ".zip");

                    fs = FileSystemRepository.OpenWrite(stDeviceZip);
                    int read;
                    // The archive stream is copied in full to the temp zip. Errors during this
                    // copy are swallowed, and the length check below decides whether to go on.
                    while((read = stream.Read(s_buffer,0,s_buffer.Length))>0)
                    {
                        fs.Write(s_buffer,0,read);
                    }
                    fs.Close();
                    fs = null;
                }
                catch
                {
                }

                fs = FileSystemRepository.OpenRead(stDeviceZip);
                // An empty temp zip skips extraction and the method ends with true.
                if (fs != null && fs.Length > 0)
                {
                    try
                    {
                        ZipFile zf = new ZipFile(fs);

                        stExtractPath = System.IO.Path.GetTempPath();
                        // A fresh GUID folder under the temp path keeps the entries of different
                        // items apart.
                        stExtractPath = LongPath.Combine(stExtractPath, Guid.NewGuid().ToString());

                        FileSystemRepository.CreateDirectoryIfNotExisting(stExtractPath);

                        string stFoundDeviceFilePath = string.Empty;
                        string stExistingDeviceDirectory = string.Empty;
                        // This flag starts true and is cleared when the device is unknown, when an
                        // entry is missing from the installed folder, or when any entry's CRC
                        // differs.
                        bool bServerVersionExistsAndIsEqual = true;
                        if (knownDevice != null)
                        {
                            if(pChosenRepository != null)
                            {
                                stExistingDeviceDirectory = this.GetDevicePath(pChosenRepository, knownDevice.DeviceIdentification);
                            }
                            else
                            {
                                stExistingDeviceDirectory = GetDevicePath(knownDevice.DeviceIdentification);
                            }
                        }
                        else
                            bServerVersionExistsAndIsEqual = false;

                        foreach (ZipEntry entry in zf)
                        {
                            // Entries with a colon, a leading slash or backslash, or a segment
                            // made only of dots and spaces are skipped, so every file is written
                            // inside stExtractPath.
                            if (!IsRelativeEntryName(entry.Name))
                                continue;

                            Stream zipStream = zf.GetInputStream(entry);

                            string stExtractName = stExtractPath + "\\" + entry.Name;

                            AuthFileStream fsExtract = null;
                            fsExtract = AuthFile.Create(stExtractName);

                            // The CRC is computed while the entry is written, so the extracted
                            // file is never read a second time.
                            Crc32 pCRCChecker = new Crc32();
                            if (fsExtract != null)
                            {
                                int read;
                                while((read = zipStream.Read(s_buffer,0,s_buffer.Length))>0)
                                {
                                    fsExtract.Write(s_buffer,0,read);
                                    pCRCChecker.Update(s_buffer, 0, read);
                                }
                                fsExtract.Close();
                            }

                            // The folder name stays empty when the device was not found installed,
                            // so no comparison happens.
                            if (!string.IsNullOrEmpty(stExistingDeviceDirectory))
                            {
                                string stExistingDeviceFile = LongPath.Combine(stExistingDeviceDirectory, entry.Name);
                                if (LongPathFile.Exists(stExistingDeviceFile))
                                {
                                    long nCRC = GetFileChecksum(stExistingDeviceFile);
                                    // Example: an installed file with CRC 0x1A2B and an entry with
                                    // CRC 0x1A2C mark the archive as different from the installed
                                    // copy.
                                    if (nCRC != pCRCChecker.Value)
                                    {
                                        // not equal
                                        bServerVersionExistsAndIsEqual = false;
                                    }
                                }
                                else
                                {
                                    // file does not exist on server
                                    bServerVersionExistsAndIsEqual = false;
                                }
                            }

                            // Only the last entry named exactly device.xml is remembered as the
                            // description to import.
                            if(entry.Name==DEVICE_FILE)
                            {
                                stFoundDeviceFilePath = stExtractName;
                            }
                        }

                        // When the installed copy matches every archived file, nothing is
                        // imported. The finally block still removes the temp files.
                        if (bFoundDevice && bServerVersionExistsAndIsEqual)
                        {
                            return true;
                        }

                        if (bFoundDevice)
                        {
                            // Without a handler the answer stays No, so an installed but different
                            // device is kept without asking.
                            PromptOverwriteResult result = PromptOverwriteResult.No;
                            if (notifyHandler != null)
                            {
                                result = notifyHandler.PromptOverwrite(stDeviceName, null);
                            }
                            if (result == PromptOverwriteResult.Yes)
                            {
                                //ok, import
                            }
                            else if (result == PromptOverwriteResult.Cancel)
                            {
                                return false;
                            }
                            else
                            {
                                //no, do not import
                                return true;
                            }
                        }

                        // An archive with no device.xml is unpacked and compared but never
                        // imported.
                        if (stFoundDeviceFilePath != string.Empty)
                        {
                            try
                            {
                                // The device is imported into the chosen repository. Import errors
                                // are passed to PromptError rather than thrown, and extraction
                                // still returns true.
                                APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stFoundDeviceFilePath, pChosenRepository);
                            }
                            catch(Exception e)
                            {
                                if(notifyHandler!=null)
                                    notifyHandler.PromptError(stFoundDeviceFilePath, e.ToString());
                            }
                        }  

                        zf.Close();
                    }
                    finally
                    {
                        // This cleanup also runs after the early returns above. The extract folder
                        // is deleted recursively with up to ten retries 250 ms apart, and the zip
                        // stream is closed before the temp zip is deleted the same way.
                        if (stExtractPath != null)
                        {
                            for (int i = 0; i < 10; ++i)
                            {
                                if (LongPathDirectory.Exists(stExtractPath))
                                    LongPathDirectory.Delete(stExtractPath, true, false, false, false);
                                if (!LongPathDirectory.Exists(stExtractPath))
                                    break;
                                Thread.Sleep(250);
                            }
                        }

                        if (fs != null) 
                            fs.Close();
                        if (stDeviceZip != null)
                        {
                            for (int i = 0; i < 10; ++i)
                            {
                                if (LongPathFile.Exists(stDeviceZip))
                                    LongPathFile.Delete(stDeviceZip, false, false);
                                if (!LongPathFile.Exists(stDeviceZip))
                                    break;
                                Thread.Sleep(250);
                            }
                        }
                    }

                }
            }


		    return true;
		}

        /// <summary>
        /// A source matches when its repository name or its location URL equals the argument,
        /// ignoring case. The first source in enumeration order wins, and a null argument always
        /// yields null.
        /// </summary>
        private static IRepositorySource FindDeviceRepository(string stRootPathOrName)
        {
            foreach (IRepositorySource source in APEnvironment.DeviceRepository.Sources)
            {
                if (stRootPathOrName != null &&
                    string.Compare(source.RepositoryName, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return source;
                }
                else if (stRootPathOrName != null &&
                    string.Compare(source.LocationUrl, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return source;
                }
            }
            return null;
        }

        /// <summary>
        /// Example: "dev/file.xml" passes; "C:x", "/x", "a/../b" and "..." are rejected. The "..."
        /// case fails because a segment that becomes empty after trimming dots and spaces is
        /// refused.
        /// </summary>
        private static bool IsRelativeEntryName(string stEntryName)
        {
            if (string.IsNullOrEmpty(stEntryName) || stEntryName.IndexOf(':') >= 0 ||
                stEntryName[0] == '/' || stEntryName[0] == '\\')
                return false;
            foreach (string stPart in stEntryName.Split('/', '\\'))
            {
                if (stPart.Length > 0 && stPart.TrimEnd('.', ' ').Length == 0)
                    return false;
            }
            return true;
        }

	    /// <summary>
	    /// Each character that is invalid in file names is replaced by its Uri.EscapeDataString
	    /// form, for example ':' becomes "%3A". A character that EscapeDataString leaves unchanged
	    /// is removed instead.
	    /// </summary>
	    private static string EscapeDeviceName(string stName)
        {
            System.Diagnostics.Debug.Assert(stName != null);

            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                string stInvalidChar = new string(ch, 1);
                string stEscapedInvalidChar = Uri.EscapeDataString(stInvalidChar);
                if (stInvalidChar == stEscapedInvalidChar)
                    stEscapedInvalidChar = string.Empty;
                stName = stName.Replace(stInvalidChar, stEscapedInvalidChar);
            }

            return stName;
        }

	    #endregion
	}
}
