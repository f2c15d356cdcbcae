/*
 * Builds an object dictionary for a CAN device from its EDS file. The EDS file is opened lazily: a
 * matching CAN EDS factory is tried first, then the repository file stored under the common EDS
 * key. Parsed files and finished dictionaries are cached in EDSBuffer. CreateObjectDirectory walks
 * all objects the file supports and turns each present subindex into an ODObject via GetItemData,
 * which rewrites hex and octal literals into 16# and 8# notation. For modular devices it then adds
 * each submodule's fixed objects and appends its profile objects as extended entries, whose
 * ModuleMappingInfo records which bit range belongs to which submodule.
 */
using System;
using System.Linq;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Attributes;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Konkrete Klasse zur Erzeugung von Beschreibungsstrukturen aus EDS-Dateien
	/// </summary>
	public class EDSFileHelper : SubModuleHelper
	{
        /// <summary>
        /// Meta object the device was read from; it is kept so Device can read the object again by
        /// project handle and object GUID.
        /// </summary>
        private IMetaObject _deviceMetaObj = null;
		#region Member variables
		/// <summary>
		/// Device Beschreibung
		/// </summary>
        private IDeviceObject _device = null;
        /// <summary>
        /// Device Beschreibung
        /// </summary>
        public IDeviceObject Device
        {
            get
            {
                // Geräte-Objekt ist möglicherweise von einem anderen, früheren Prozess in den Objektmanager geschrieben worden 
                // --> neu vom Objektmanager lesen
                if (_device.MetaObject == null)
                {
                    // The fresh meta object replaces the stored one, so any later reread starts
                    // from it.
                    _deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(_deviceMetaObj.ProjectHandle, _deviceMetaObj.ObjectGuid);
                    _device = CANHelper.GetDeviceObject(_deviceMetaObj);
                }
                return _device;
            }
        }

		/// <summary>
		/// EDS FIle Object
		/// </summary>
		private ObjectDictionary _OD;
		/// <summary>
		/// Instanz enthält EDS-File
		/// </summary>
		private ICanEdsFile _EdsFile = null;
		private bool _bFileMissing = false;

		#endregion
			
		#region Construction

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="DeviceMetaObj">Meta-Objekt des Geräts</param>
		public EDSFileHelper(IMetaObject DeviceMetaObj)
		{
            // Reads the object again through the object manager instead of using the passed meta
            // object directly; only its project handle and GUID are used.
            _deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(DeviceMetaObj.ProjectHandle, DeviceMetaObj.ObjectGuid);
			_device = CANHelper.GetDeviceObject(_deviceMetaObj);
		}
    	#endregion

		#region public Methods
		/// <summary>
		/// EDS-File öffnen
		/// </summary>
        public ICanEdsFile OpenEdsFile()
		{
			// The file is marked missing up front, and the mark is cleared at the end only when an
			// EDS file is held, so a failed open stops the EDSFile property from retrying on every
			// access.
			_bFileMissing = true;
			// Once a file is loaded it is reused, and none of the sources below are consulted
			// again.
			if (_EdsFile == null)
			{
                try
                {
                    // The first factory whose GetMatch accepts the device supplies the file; any
                    // exception from the factories is swallowed, and the repository file is tried
                    // instead.
                    ICANEdsFactory EDSFactory = APEnvironment.CreateCANEdsFactories().FirstOrDefault(f => f.GetMatch(Device));
                    if (EDSFactory != null)
                    {
                        _EdsFile = EDSFactory.GetEdsFile(Device);
                    }
                }
                catch
                {
                }
				// Fallback: the EDS file attached to the device description under the common EDS
				// key.
				if (_EdsFile == null && Device != null && Device.DeviceInfo != null && Device.DeviceInfo.AdditionalFiles != null)
				{
					IRepositoryFileReference file = Device.DeviceInfo.AdditionalFiles[CANConstants.FILEKEY_COMMON_EDS];
					if (file != null)
					{
						// Parsed files are shared through EDSBuffer, keyed by the repository
						// reference; the stream is parsed only on a miss.
						_EdsFile = EDSBuffer.GetEDSFile(file);                        
						if (_EdsFile == null)
						{
							try
							{
								// The path comes from IRepositoryFileReference2 when the reference
								// implements it, otherwise from the FileStream's name; either way
								// it is passed to the parser along with the stream.
								FileStream oEdsStream = file.OpenFileStream() as FileStream;
								_EdsFile = new DefaultCanEdsFile();
								string stPath = string.Empty;
								if (file is IRepositoryFileReference2)
								{
									stPath = (file as IRepositoryFileReference2).GetFilePath;
								}
								else
								{
									stPath = oEdsStream.Name;
								}
								_EdsFile.CanEdsFile(oEdsStream, stPath);
								// The stream is closed right after parsing, and the parsed file is
								// then stored in EDSBuffer for later lookups.
								oEdsStream.Close();
								EDSBuffer.SaveToBuffer(_EdsFile, file);
							}
							catch
							{
								// Any failure while opening or parsing discards the half-built
								// object and reports the EDS file as not found.
								_EdsFile = null;
								APEnvironment.MessageService.Error(Strings.EDSFileNotFound, MessageKeys.EDSFileNotFound, null);
							}
						}
					}
				}
			}
            if (_EdsFile != null)
            {
                _bFileMissing = false;
            }
			return _EdsFile;
		}


        /// <summary>
        /// Static variant for a device description without a helper instance. It keeps the
        /// buffer-then-parse order but uses no factories and shows no message on failure. A
        /// buffered entry that is not an ICanEdsFile4 counts as a miss and is parsed anew.
        /// </summary>
        public static ICanEdsFile4 OpenEdsFile(IDeviceDescription devdesc)
        {
            // devdesc, its DeviceInfo and its AdditionalFiles are dereferenced directly, so none
            // of them may be null.
            IRepositoryFileReference file = devdesc.DeviceInfo.AdditionalFiles[CANConstants.FILEKEY_COMMON_EDS];
            ICanEdsFile4 _EdsFile = null;
            if (file != null)
            {
                _EdsFile = EDSBuffer.GetEDSFile(file) as ICanEdsFile4;
                if (_EdsFile == null)
                {
                    try
                    {
                        FileStream oEdsStream = file.OpenFileStream() as FileStream;
                        _EdsFile = new DefaultCanEdsFile();
                        string stPath = string.Empty;
                        if (file is IRepositoryFileReference2)
                        {
                            stPath = (file as IRepositoryFileReference2).GetFilePath;
                        }
                        else
                        {
                            stPath = oEdsStream.Name;
                        }
                        _EdsFile.CanEdsFile(oEdsStream, stPath);
                        oEdsStream.Close();
                        EDSBuffer.SaveToBuffer(_EdsFile, file);
                        return _EdsFile;
                    }
                    catch
                    {
                        // An exception while opening or parsing yields null, and nothing is stored
                        // in the buffer.
                        return null;
                    }
                }
                else 
                    return _EdsFile;

            }
            return null;
        }
		/// <summary>
		/// Methode zur Auswertung von SubModulen
		/// </summary>
		/// <returns>true, falls SubModule gefunden</returns>
		public bool HasModules()
		{
			bool hasModules = false;
			// Opens the file first and then reads it through the EDSFile property; true requires
			// both the HasModules flag and at least one module entry.
			OpenEdsFile();
			if (EDSFile != null)
			{
				hasModules = EDSFile.HasModules && EDSFile.Modules.Count > 0;
			}
			return hasModules;
		}

		#endregion

		/// <summary>
		/// Opens the EDS file on first access unless an earlier attempt failed or the device is
		/// null; GetDataType and GetItemData dereference this property directly, so they rely on a
		/// file being present.
		/// </summary>
		public ICanEdsFile EDSFile 
		{ 
			get 
			{
                if (_EdsFile == null && _device != null && !_bFileMissing)
				{
					OpenEdsFile();
				}
				return _EdsFile;
			}
		}
		#region Private Methods

        /// <summary>
        /// Maps an object's CANopen data type index to the item's IEC type. Standard sizes set
        /// eDataType, while 24- to 56-bit integers and the time difference type get a bit size and
        /// a type string instead. The module-aware lookup is used when the file supports
        /// ICanEdsFile5; otherwise iModule and bExtendedObj are ignored.
        /// </summary>
        public string GetDataType(ODObject item, int iIndex, int iSubIndex, int iModule, bool bExtendedObj)
		{
            int iEdsDataType;
			if (EDSFile is ICanEdsFile5)
			{
				iEdsDataType = (EDSFile as ICanEdsFile5).GetDataTypeIndex(iIndex, iSubIndex, iModule, bExtendedObj);
			}
			else
			{
				iEdsDataType = EDSFile.GetDataTypeIndex(iIndex, iSubIndex);
			}

            // A null item is replaced by a new ODObject that only this method sees, so such a
            // caller gets back just the type string.
            if(item == null)
            {
                item = new ODObject();
            }

			switch(iEdsDataType)
			{
				case 1:		// boolean
					item.eDataType = TypeClass.Bit;
					break;
				case 2:		// int8 -128 < x < 127
					item.eDataType = TypeClass.SInt;
					break;
				case 3:		// int16 -32768 < x < 32767 signed
					item.eDataType = TypeClass.Int;
					break;
				case 4:		// int32 -2147483648 < x < 2147483647 signed
					item.eDataType = TypeClass.DInt;
					break;
				case 5:		// unsigned byte
					item.eDataType = TypeClass.USInt;
					break;
				case 6:		// unsigned word 0 < x < 65535
					item.eDataType = TypeClass.UInt;
					break;
				case 7:		// unsigned dword 0 < x < 4294967295
					item.eDataType = TypeClass.UDInt;
					break;
				case 8:		// floating point
					item.eDataType = TypeClass.Real;
					break;

				// Odd-width integers are represented as byte arrays with a bit size of bytes × 8,
				// for example 3 × 8 = 24 for int24.
				case 16:	 // int24
					item.uiBitSize = (uint)(3 * 8);
                    item.sDataType = "ARRAY [1..3] OF SINT";
					break;
				case 22:	 // unsigned24
                        item.uiBitSize = (uint)(3 * 8);
                        item.sDataType = "ARRAY [1..3] OF USINT";
					break;
				case 17:	 // 64 bit floating point
					item.eDataType = TypeClass.LReal;
					break;
				case 21:	 // int64
					item.eDataType = TypeClass.LInt;
					break;
				case 27:	 // unsigned64
					item.eDataType = TypeClass.ULInt;
					break;

				case 18:	 // int40
					item.uiBitSize = (uint)(5 * 8);
					item.sDataType =  "ARRAY [1..5] OF SINT";
					break;
				case 24:	 // unsigned40
					item.uiBitSize = (uint)(5 * 8);
					item.sDataType =  "ARRAY [1..5] OF USINT";
					break;
				case 19:	 // int48
					item.uiBitSize = (uint)(6 * 8);
					item.sDataType =  "ARRAY [1..6] OF SINT";
					break;
				case 25:	 // unsigned48
					item.uiBitSize = (uint)(6 * 8);
					item.sDataType =  "ARRAY [1..6] OF USINT";
					break;
				case 20:	 // int56
					item.uiBitSize = (uint)(7 * 8);
					item.sDataType =  "ARRAY [1..7] OF SINT";
					break;
				case 26:	 // unsigned56
					item.uiBitSize = (uint)(7 * 8);
					item.sDataType =  "ARRAY [1..7] OF USINT";
					break;
				case 12:	 // TimeOfDay
					item.eDataType = TypeClass.TimeOfDay;
					break;
				case 13:	 // TimeDifference
					item.uiBitSize = (uint)(6 * 8);
                    item.sDataType = "TIME_DIFFERENCE";
					break;
				// Unknown indices clear both bit size and type string; CreateObjectDirectory
				// treats a zero uiBitSize as an unusable entry.
				default:
					item.uiBitSize = 0;
					item.sDataType = "";
					break;
			}
			// Only the cases that set sDataType change the returned string; the cases that set
			// eDataType return whatever sDataType the item already held.
			return item.sDataType;
		}

        /// <summary>
        /// Builds one dictionary entry for an object or subindex; files without ICanEdsFile5 go to
        /// the plain overload, which ignores the module and bExtendedObj.
        /// </summary>
        private ODObject GetItemData(int iIndex, int iSubIndex, RemoteModules module, bool bExtendedObj)
        {
            // simple EDSFile
            if (!(EDSFile is ICanEdsFile5))
            {
                return GetItemData(iIndex, iSubIndex);
            }

            // extended EDSFile (modular devices supported)
            ICanEdsFile5 eds = EDSFile as ICanEdsFile5;

            ODObject item = new ODObject();
            // -1 means no module; this is the value used for the generic objects that
            // CreateObjectDirectory adds with a null module.
            int iModuleId = -1;
            string stObjName = string.Empty;

            if (module != null)
            {
                iModuleId = (int)module.uiModuleID;
            }

            stObjName = eds.GetObjectName(iIndex, iSubIndex, iModuleId, bExtendedObj);

            // Extended profile entries are grouped under their own object name, and ordinary
            // subindices under the name of their parent object (subindex -1); an entry for
            // subindex -1 itself gets no group.
            if (bExtendedObj)
            {
                item.sGroupName = stObjName;
            }
            else
            {
                //for subindex -1, there is always an entry without subindex "sub0"
                if (iSubIndex < 0)
                {
                    item.sGroupName = null;
                }
                else
                {
                    item.sGroupName = eds.GetObjectName(iIndex, -1, iModuleId, false);
                }
            }

            // Entries from a submodule carry its configuration name after the object name,
            // separated by " : ".
            if (module != null)
            {
                stObjName = stObjName + " : " + module.stConfigName;
            }
            item.sName = stObjName;

            item.uiIndex = (uint)iIndex;
            item.bIsMappable = eds.GetPDOMapping(iIndex, iSubIndex, iModuleId, bExtendedObj);
            item.eAccessRights = (AccessType)eds.GetAccessType(iIndex, iSubIndex, iModuleId, bExtendedObj);
            GetDataType(item, iIndex, iSubIndex, iModuleId, bExtendedObj);
            item.sDefault = eds.GetDefaultValue(iIndex, iSubIndex, iModuleId, bExtendedObj);

            // An empty or whitespace default becomes "0". Otherwise hex prefixes become 16#, and a
            // leading zero followed by a digit marks an octal literal: "0x1F" becomes "16#1F" and
            // "017" becomes "8#17". "0" stays unchanged because it has only one character.
            if (string.IsNullOrWhiteSpace(item.sDefault))
            {
                item.sDefault = "0";
            }
            else
            {
                // Replace converts every "0X" in the string, not only a leading one, and the whole
                // text is upper-cased as well.
                item.sDefault = item.sDefault.ToUpperInvariant().Replace("0X", "16#");
                if (item.sDefault.StartsWith("0") && item.sDefault.Length > 1 && Char.IsNumber(item.sDefault[1]))
                {
                    // eds file default value with leading zero is octal
                    item.sDefault = "8#" + item.sDefault.Substring(1);
                }
            }

            // Value, low limit and high limit get the same hex and octal rewrite as the default,
            // but without the fallback for an empty string.
            item.sValue = eds.GetValue(iIndex, iSubIndex, iModuleId, bExtendedObj).ToUpperInvariant().Replace("0X", "16#");

            if (item.sValue.StartsWith("0") && item.sValue.Length > 1 && Char.IsNumber(item.sValue[1]))
            {
                // eds file value with leading zero is octal
                item.sValue = "8#" + item.sValue.Substring(1);
            }

            item.sLowLimit = eds.GetLowLimitString(iIndex, iSubIndex, iModuleId, bExtendedObj).ToUpperInvariant().Replace("0X", "16#");
            if (item.sLowLimit.StartsWith("0") && item.sLowLimit.Length > 1 && Char.IsNumber(item.sLowLimit[1]))
            {
                // eds file low limit with leading zero is octal
                item.sLowLimit = "8#" + item.sLowLimit.Substring(1);
            }

            item.sHighLimit = eds.GetHighLimitString(iIndex, iSubIndex, iModuleId, bExtendedObj).ToUpperInvariant().Replace("0X", "16#");

            if (item.sHighLimit.StartsWith("0") && item.sHighLimit.Length > 1 && Char.IsNumber(item.sHighLimit[1]))
            {
                // eds file high limit with leading zero is octal
                item.sHighLimit = "8#" + item.sHighLimit.Substring(1);
            }

            // Subindex -1 is stored as 0 because casting -1 to ushort would give 65535.
            if (iSubIndex == -1)
            {
                iSubIndex = 0;
            }
            item.usSubIndex = (ushort)iSubIndex;

            return item;
        }

        /// <summary>
        /// Mirrors the module-aware overload, except that limits are read as integers and written
        /// in decimal, without the 16#/8# rewrite.
        /// </summary>
        private ODObject GetItemData(int iIndex, int iSubIndex)
        {
            var item = new ODObject();

            item.uiIndex = (uint)iIndex;

            // Only the object names need ICanEdsFile2; without it, edsfile is null and the names
            // fall back to the parameter names.
            ICanEdsFile2 edsfile = EDSFile as ICanEdsFile2;
            if (edsfile != null)
            {
                item.sGroupName = edsfile.GetObjectName(iIndex, -1);
            }
            else
            {
                item.sGroupName = EDSFile.GetParameterName(iIndex, -1);
            }
            item.bIsMappable = EDSFile.GetPDOMapping(iIndex, iSubIndex);
            item.eAccessRights = (AccessType)EDSFile.GetAccessType(iIndex, iSubIndex);
            GetDataType(item, iIndex, iSubIndex, -1, false);
            item.sDefault = EDSFile.GetDefaultValue(iIndex, iSubIndex);
            //0x, 0b support
            if (string.IsNullOrWhiteSpace(item.sDefault))
            {
                item.sDefault = "0";
            }
            else
            {
                item.sDefault = item.sDefault.ToUpperInvariant().Replace("0X", "16#");
                if (item.sDefault.StartsWith("0") && item.sDefault.Length > 1 && Char.IsNumber(item.sDefault[1]))
                {
                    // eds file default value with leading zero is octal
                    item.sDefault = "8#" + item.sDefault.Substring( 1);
                }
            }
            // Unlike the default, the value has no fallback, so an empty value stays empty.
            item.sValue = EDSFile.GetValue(iIndex, iSubIndex).ToUpperInvariant().Replace("0X", "16#");
            if (item.sValue.StartsWith("0") && item.sValue.Length > 1 && Char.IsNumber(item.sValue[1]))
            {
                // eds file value with leading zero is octal
                item.sValue = "8#" + item.sValue.Substring(1);
            }
            if (edsfile != null)
            {
                item.sName = edsfile.GetObjectName(iIndex, iSubIndex);
            }
            else
            {
                item.sName = EDSFile.GetParameterName(iIndex, iSubIndex);
            }
            // Names are read with the original -1 first; only afterwards does the subindex become
            // 0, so limits are read at subindex 0 and the group name is cleared for a whole-object
            // entry.
            if (iSubIndex == -1)
            {
                iSubIndex = 0;
                item.sGroupName = null;
            }
            item.sHighLimit = EDSFile.GetHighLimit(iIndex, iSubIndex).ToString();
            item.sLowLimit = EDSFile.GetLowLimit(iIndex, iSubIndex).ToString();
            item.usSubIndex = (ushort)iSubIndex;

            return item;
        }

		/// <summary>
		/// Appends the entry to the list kept for its index, creating and registering the list on
		/// first use. Entries keep the order in which they are added, which CreateObjectDirectory
		/// relies on when it takes the last entry as the tail of an object.
		/// </summary>
		private void AddObject(int iIndex, int iSubIndex, RemoteModules module)
		{
			// lese Itemdaten aus EDSFile aus
			ODObject item = GetItemData(iIndex, iSubIndex, module, false);
			ArrayList itemList = _OD.GetObject(iIndex);
            if (itemList == null)
            {
                itemList = new ArrayList();
                _OD.AddObject(iIndex, itemList);
            }
            itemList.Add(item);
		}

		#endregion

        /// <summary>
        /// ObjectDictionary aufbauen. SubModule und SubObjekte werden als Itemdata im jeweiligen Hauptobjekt abgelegt.
        /// </summary>
        /// <returns></returns>
        public ObjectDictionary CreateObjectDirectory()
        {
            // Without an EDS file no dictionary can be built, so null is returned; a dictionary
            // already built by this helper is returned as it is.
            if (EDSFile == null)
            {
                return null;
            }
            if (_OD != null)
            {
                return _OD;// Slave already known
            }

            // Fuer Module und modulare Knoten die Submodule abfragen
            if (EDSFile.HasModules && EDSFile.Modules.Count > 0)
            {
                // Submodules are loaded before the buffer lookup because the lookup key includes
                // Modules.
                LoadSubModules(_device);
            }


            // Versuche ObjectDictionary aus dem Puffer zu laden
            _OD = EDSBuffer.GetObjectDictionary(EDSFile, Modules);
            // A dictionary found in EDSBuffer for the same file and module set is reused without
            // rebuilding.
            if (_OD != null)
            {
                return _OD;
            }

            // ObjectDictionary wurde nicht gefunden --> neu aufbauen
            _OD = new ObjectDictionary();
            // The new dictionary is registered in the buffer before the loops below fill it.
            _OD.EDSFile = EDSFile;
            EDSBuffer.SaveToBuffer(EDSFile, Modules, _OD);

            // Aufbau des ObjectDictionarys
            // Loop: alle unterstützten Objekte
            int iNbrObjects = EDSFile.NbrSupportedObjects;
            // Generic part: count runs from 1 to NbrSupportedObjects, and each position is
            // resolved to an object index within 0..0xFFFF.
            for (int count = 1; count <= iNbrObjects; count++)
            {
                int iIndex = (int)EDSFile.GetObjectIndexInRange(0, 0xFFFF, count);

                //Subindizes
                int iNbrSubIndices = EDSFile.GetSubNumber(iIndex, true);
                // Subindices are probed one by one with gaps allowed, and HasObject filters out
                // numbers the file does not define; a count of 4, for example, checks subindices 0
                // to 3.
                for (int iSubindex = 0; iSubindex < iNbrSubIndices; iSubindex++)
                {
                    if (EDSFile.HasObject(iIndex, iSubindex))
                    {
                        AddObject(iIndex, iSubindex, null);
                    }
                }
                // An object without subindices is added once with -1, which GetItemData stores as
                // subindex 0 without a group name.
                if (iNbrSubIndices == 0 && EDSFile.HasObject(iIndex, -1))
                {
                    AddObject(iIndex, -1, null);
                }
            }

            // EDSFile unterstützt Module
            if (!(EDSFile is ICanEdsFile5))
            {
                // Files without ICanEdsFile5, or without module entries, get only the generic
                // objects.
                return _OD; // no modular support
            }

            ICanEdsFile5 edsextfile = EDSFile as ICanEdsFile5;
            if (!edsextfile.HasModules || edsextfile.Modules.Count <= 0)
            {
                return _OD; //no modular device
            }

            // For each configured submodule, its fixed objects are added first and its profile
            // objects after them.
            for (int i = 0; i < GetSubModuleCount; i++)
            {
                RemoteModules sm = GetSubModule(i);
                int iModuleId = (int)sm.uiModuleID;

                #region 1st Step : AllObjects - FixedObjects

                // Fixed objects: positions run from 1. Non-positive indices, indices the module
                // does not define and indices already in the dictionary are skipped, so whichever
                // source adds an index first wins.
                int ifixedobjects = edsextfile.GetNrOfFixedObjects(iModuleId);
                for (int count = 1; count <= ifixedobjects; count++)
                {
                    int iIndex = edsextfile.GetFixedObjectModule(iModuleId, count);
                    if (iIndex <= 0)
                    {
                        //UserError
                        continue;
                    }
                    if (!edsextfile.HasObject(iIndex, -1, iModuleId, false))
                    {
                        //this is not a real index, so don't add it
                        continue;
                    }
                    if (_OD.GetObject(iIndex) != null)
                    {
                        //this object has been added, probably in the generic part, so don't add it (must be paranoia code)
                        continue;
                    }

                    // Subindices are probed as in the generic part, but in the module's section;
                    // an object without subindices is added once with -1.
                    int iNbrSubIndices = edsextfile.GetSubNumber(iIndex, iModuleId, true);
                    if (iNbrSubIndices > 0)
                    {
                        for (int iSubindex = 0; iSubindex < iNbrSubIndices; iSubindex++)
                        {
                            if (edsextfile.HasObject(iIndex, iSubindex, iModuleId, false))
                            {
                                AddObject(iIndex, iSubindex, sm);
                            }
                        }
                    }
                    else
                    {
                        AddObject(iIndex, -1, sm);
                    }
                }
                #endregion

                #region 2nd Step : AllObjects - Profile
                // Profile objects: a module appends its own subindices or bits after the entries
                // already present for the same index, including those added by earlier submodules.
                int iNbrModularObjects = edsextfile.GetNrOfSupportedObjects(iModuleId);
                for (int count = 1; count <= iNbrModularObjects; count++)
                {
                    int iIndex = edsextfile.GetObjectIndexModule(iModuleId, count);
                    if (iIndex <= 0)
                    {
                        //UserError
                        continue;
                    }
                    // Presence is tested at subindex 1 in extended mode.
                    if (!edsextfile.HasObject(iIndex, 1, iModuleId, true))
                    {
                        //this is not a real index, so don't add it
                        continue;
                    }
                    bool bBitWise;
                    // The count means subindices to add, or bits to map when bBitWise is set; a
                    // count of zero or less skips the object.
                    int iNbrModularSubIndices = edsextfile.GetObjectModuleCount(iModuleId, iIndex, out bBitWise);
                    if (iNbrModularSubIndices <= 0)
                    {
                        continue;
                    }
                    ODObject item = null;
                    ArrayList itemList = _OD.GetObject(iIndex);
                    // The last entry of an existing list is the tail that new subindices follow.
                    // Without a list, a read-only, non-mappable USInt header at subindex 0 with
                    // empty default and value starts one.
                    if (itemList != null && itemList.Count > 0)
                    {
                        item = (ODObject)itemList[itemList.Count - 1];
                    }
                    else
                    {
                        itemList = new ArrayList();
                        item = GetItemData(iIndex, 0, sm, true);
                        item.bIsMappable = false;
                        item.eAccessRights = AccessType.ReadOnly;
                        item.eDataType = TypeClass.USInt;
                        item.sDefault = "";
                        item.sValue = "";
                        itemList.Add(item);
                        _OD.AddObject(iIndex, itemList);
                    }

                    // Bitwise path: bits from several modules are packed into subindex entries,
                    // and each ModuleMappingInfo claims a bit range within one entry.
                    if (bBitWise)
                    {
                        uint uiNrOfBits = (uint)iNbrModularSubIndices;
                        ODObject newItem;
                        // A tail that is not extended (the header or a fixed object) cannot take
                        // bits, so a new extended entry for the next subindex is started; if that
                        // entry has zero bit size, the object is skipped for this module with an
                        // assertion.
                        if (!item.IsExtendedObject)
                        {
                            // create an entry for next subindex in profile list
                            newItem = GetItemData(iIndex, item.usSubIndex + 1, sm, true);
                            newItem.sGroupName = item.sGroupName;
                            newItem.ExtendedObjectInfo = new ExtendedObject();
                            if (newItem.uiBitSize == 0)
                            {
                                Debug.Assert(newItem.uiBitSize != 0,
                                    string.Format("Object dictionary entry with zero length 0x{0:X4}:sub{1:X2}", newItem.uiIndex, newItem.usSubIndex));
                                continue;
                            }
                            itemList.Add(newItem);
                            item = newItem;
                        }
                        // An extended tail with zero bit size never has room, so the object is
                        // skipped for this module.
                        if (item.uiBitSize == 0)
                        {
                            Debug.Assert(item.uiBitSize != 0, 
                                string.Format("Object dictionary entry with zero length 0x{0:X4}:sub{1:X2}", item.uiIndex, item.usSubIndex));
                            continue;
                        }
                        // uiLeftBitSize is the room left in the current entry according to its
                        // uiCurrentBitSize. At zero, a new entry for the next subindex takes over;
                        // otherwise as many bits as fit are mapped.
                        while (uiNrOfBits > 0)
                        {
                            uint uiLeftBitSize = item.uiBitSize - item.ExtendedObjectInfo.uiCurrentBitSize;
                            // Example: uiBitSize 8, uiCurrentBitSize 0 and 12 bits to map give
                            // uiInsert 8 and leave uiNrOfBits at 4.
                            uint uiInsert = ((uiNrOfBits > uiLeftBitSize)? uiLeftBitSize : uiNrOfBits);
                            if (uiLeftBitSize == 0)
                            {
                                // create an entry for next subindex in profile list
                                newItem = GetItemData(iIndex, item.usSubIndex + 1, sm, true);
                                newItem.sGroupName = item.sGroupName;
                                newItem.ExtendedObjectInfo = new ExtendedObject();
                                itemList.Add(newItem);
                                item = newItem;
                            }
                            else
                            {
                                ModuleMappingInfo moduleInfo = new ModuleMappingInfo();
                                // A new range starts right after the last range mapped in this
                                // entry, so a last end bit of 3 with uiInsert 4 gives bits 4..7;
                                // the first range starts at bit 0.
                                if (item.ExtendedObjectInfo.ModuleInfo.Count > 0)
                                {
                                    //get start bit from this variable
                                    moduleInfo.uiStartBit = item.ExtendedObjectInfo.ModuleInfo[item.ExtendedObjectInfo.ModuleInfo.Count - 1].uiEndBit + 1;
                                    moduleInfo.uiEndBit = moduleInfo.uiStartBit + uiInsert - 1;
                                }
                                else
                                {
                                    moduleInfo.uiStartBit = 0;
                                    moduleInfo.uiEndBit = uiInsert - 1;
                                }
                                moduleInfo.module = sm;
                                item.ExtendedObjectInfo.ModuleInfo.Add(moduleInfo);
                                uiNrOfBits -= uiInsert;
                            }
                        }
                    }
                    else
                    {
                        // Non-bitwise path: each module subindex becomes its own entry with a
                        // single range covering all its bits, 0..uiBitSize-1, for example 0..15
                        // for a 16-bit entry.
                        for (int iSubindex = 1; iSubindex <= iNbrModularSubIndices; iSubindex++)
                        {
                            // create an entry for next subindex in profile list
                            ODObject newItem = GetItemData(iIndex, item.usSubIndex + 1, sm, true);
                            // Entries with zero bit size are not added and do not advance the
                            // tail, so the next pass requests the same subindex again.
                            if (newItem != null && newItem.uiBitSize != 0)
                            {
                                ModuleMappingInfo moduleInfo = new ModuleMappingInfo();
                                moduleInfo.uiStartBit = 0;
                                moduleInfo.uiEndBit = newItem.uiBitSize - 1;
                                moduleInfo.module = sm;
                                newItem.sGroupName = item.sGroupName;
                                newItem.ExtendedObjectInfo = new ExtendedObject();
                                newItem.ExtendedObjectInfo.ModuleInfo.Add(moduleInfo);
                                itemList.Add(newItem);
                                item = newItem;
                            }
                        }
                    }
                }
                #endregion
            }
            // The finished dictionary stays in _OD, so later calls return it directly.
            return _OD;
        }

    }
}
