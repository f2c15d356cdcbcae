// Stand-in for the platform's EDS file library: reads a CANopen electronic data sheet (EDS) or
// device configuration file (DCF), an INI file of sections such as [DeviceInfo], [1018] and
// [1018sub2], and answers what its callers ask of the objects, modules and commissioning data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.EdsFiles
{
    public class CanEdsFile
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly string _stFilePath;
        private readonly List<int> _liObjects = new List<int>();

        public bool bHasModules;
        /// <summary>
        /// The supported modules: module number (from 1) to product name.
        /// </summary>
        public Hashtable Modules = new Hashtable();
        public int nSupportedObjects;

        public CanEdsFile(string devEdsFileName)
        {
            _stFilePath = devEdsFileName;
            using (StreamReader reader = new StreamReader(devEdsFileName))
                Read(reader);
        }

        public CanEdsFile(Stream stream, string stFilePath)
        {
            _stFilePath = stFilePath;
            Read(new StreamReader(stream));
        }

        public EDSsupported SupportedFunctions
        {
            get
            {
                for (int nIndex = 0x1201; nIndex <= 0x12FF; nIndex++)
                    if (HasObject(nIndex, -1))
                        return EDSsupported.SupportMultipleSDOChannel;
                return EDSsupported.None;
            }
        }

        /// <summary>
        /// The revision number of the device as the file writes it.
        /// </summary>
        public string DeviceVersion
        {
            get { return GetEntry("DeviceInfo", "RevisionNumber") ?? string.Empty; }
        }

        public bool IsCANopenDCF
        {
            get { return _sections.ContainsKey("DeviceComissioning"); }
        }

        public bool IsCANopenEDS
        {
            get { return _sections.ContainsKey("DeviceInfo") && !IsCANopenDCF; }
        }

        private void Read(TextReader reader)
        {
            Dictionary<string, string> section = null;
            string stLine;
            while ((stLine = reader.ReadLine()) != null)
            {
                stLine = stLine.Trim();
                if (stLine.Length == 0 || stLine[0] == ';')
                    continue;
                if (stLine[0] == '[' && stLine.EndsWith("]"))
                {
                    string stName = stLine.Substring(1, stLine.Length - 2).Trim();
                    if (!_sections.TryGetValue(stName, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        _sections[stName] = section;
                    }
                    continue;
                }
                int nEqual = stLine.IndexOf('=');
                if (section != null && nEqual > 0)
                    section[stLine.Substring(0, nEqual).Trim()] = stLine.Substring(nEqual + 1).Trim();
            }
            foreach (string stList in new string[] { "MandatoryObjects", "OptionalObjects", "ManufacturerObjects" })
                foreach (int nIndex in ReadList(stList, "SupportedObjects"))
                    if (!_liObjects.Contains(nIndex))
                        _liObjects.Add(nIndex);
            _liObjects.Sort();
            nSupportedObjects = _liObjects.Count;
            int nModules = ReadInt("SupportedModules", "NrOfEntries", 0);
            bHasModules = nModules > 0;
            for (int i = 1; i <= nModules; i++)
                Modules[i] = GetProductNameOfModule(i);
        }

        private List<int> ReadList(string stSection, string stCountKey)
        {
            List<int> list = new List<int>();
            int nCount = ReadInt(stSection, stCountKey, 0);
            for (int i = 1; i <= nCount; i++)
            {
                long lValue;
                if (TryParse(GetEntry(stSection, i.ToString()), out lValue))
                    list.Add((int)lValue);
            }
            return list;
        }

        private string GetEntry(string stSection, string stKey)
        {
            Dictionary<string, string> section;
            string stValue;
            if (stSection != null && _sections.TryGetValue(stSection, out section) && section.TryGetValue(stKey, out stValue))
                return stValue;
            return null;
        }

        private int ReadInt(string stSection, string stKey, int nDefault)
        {
            long lValue;
            return TryParse(GetEntry(stSection, stKey), out lValue) ? (int)lValue : nDefault;
        }

        /// <summary>
        /// Reads a number as an EDS writes it: 0x.. hexadecimal, 0.. octal, else decimal; a
        /// $NODEID term counts as 0.
        /// </summary>
        private static bool TryParse(string stValue, out long lValue)
        {
            lValue = 0;
            if (string.IsNullOrEmpty(stValue))
                return false;
            string st = stValue.Trim();
            if (st.StartsWith("$NODEID", StringComparison.OrdinalIgnoreCase))
            {
                st = st.Substring(7).TrimStart('+', ' ');
                if (st.Length == 0)
                    return true;
            }
            int nPlus = st.IndexOf("+$NODEID", StringComparison.OrdinalIgnoreCase);
            if (nPlus > 0)
                st = st.Substring(0, nPlus);
            bool bNegative = st.StartsWith("-");
            if (bNegative)
                st = st.Substring(1);
            int nBase = GetBase(ref st);
            try
            {
                lValue = (long)Convert.ToUInt64(st, nBase);
            }
            catch (Exception)
            {
                return false;
            }
            if (bNegative)
                lValue = -lValue;
            return true;
        }

        /// <summary>
        /// The number base of a literal (16 for 0x.., 8 for a leading 0, else 10); the prefix is
        /// removed from the string.
        /// </summary>
        public static int GetBase(ref string str)
        {
            if (str == null)
                return 10;
            str = str.Trim();
            if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                str = str.Substring(2);
                return 16;
            }
            if (str.Length > 1 && str[0] == '0')
            {
                str = str.Substring(1);
                return 8;
            }
            return 10;
        }

        private static string SectionName(int nIndex, int nSubIndex)
        {
            string stName = nIndex.ToString("X4");
            return nSubIndex < 0 ? stName : stName + "sub" + nSubIndex.ToString("X");
        }

        /// <summary>
        /// The section of an object: a module's sub-extension when asked for, else the device's own.
        /// </summary>
        private string FindSection(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stName = SectionName(nIndex, nSubIndex);
            if (bSubExtends && iModule > 0)
            {
                string stModuleName = "M" + iModule + "SubExt" + stName;
                if (_sections.ContainsKey(stModuleName))
                    return stModuleName;
            }
            if (_sections.ContainsKey(stName))
                return stName;
            // A variable without sub-indices is also asked for as sub-index 0.
            if (nSubIndex == 0 && _sections.ContainsKey(SectionName(nIndex, -1)) && GetEntry(SectionName(nIndex, -1), "SubNumber") == null)
                return SectionName(nIndex, -1);
            return null;
        }

        private string Get(int nIndex, int nSubIndex, string stKey)
        {
            return GetEntry(FindSection(nIndex, nSubIndex, 0, false), stKey);
        }

        public bool HasObject(int nIndex, int nSubIndex)
        {
            return FindSection(nIndex, nSubIndex, 0, false) != null;
        }

        public bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return FindSection(nIndex, nSubIndex, iModule, bSubExtends) != null;
        }

        public string GetAccessTypeString(int nIndex, int nSubIndex)
        {
            return Get(nIndex, nSubIndex, "AccessType") ?? string.Empty;
        }

        public AccessType GetAccessType(int nIndex, int nSubIndex)
        {
            return ToAccessType(Get(nIndex, nSubIndex, "AccessType"));
        }

        public AccessType GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return ToAccessType(GetEntry(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "AccessType"));
        }

        private static AccessType ToAccessType(string stAccess)
        {
            switch ((stAccess ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "const": return AccessType.CONST;
                case "ro": return AccessType.RO;
                case "wo": return AccessType.WO;
                case "rw": return AccessType.RW;
                case "rwr": return AccessType.RWR;
                case "rww": return AccessType.RWW;
                default: return AccessType.NotExist;
            }
        }

        public int GetDataType(int nIndex, int nSubIndex)
        {
            return GetDataTypeIndex(nIndex, nSubIndex);
        }

        public int GetDataTypeIndex(int nIndex, int nSubIndex)
        {
            long lValue;
            return TryParse(Get(nIndex, nSubIndex, "DataType"), out lValue) ? (int)lValue : 0;
        }

        public int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            long lValue;
            return TryParse(GetEntry(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "DataType"), out lValue) ? (int)lValue : 0;
        }

        public string GetDefaultValue(int nIndex, int nSubIndex)
        {
            return Get(nIndex, nSubIndex, "DefaultValue") ?? string.Empty;
        }

        public string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return GetEntry(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "DefaultValue") ?? string.Empty;
        }

        public int GetHighLimit(int nIndex, int nSubIndex)
        {
            long lValue;
            return TryParse(Get(nIndex, nSubIndex, "HighLimit"), out lValue) ? (int)lValue : 0;
        }

        public int GetLowLimit(int nIndex, int nSubIndex)
        {
            long lValue;
            return TryParse(Get(nIndex, nSubIndex, "LowLimit"), out lValue) ? (int)lValue : 0;
        }

        public string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return GetEntry(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "HighLimit") ?? string.Empty;
        }

        public string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return GetEntry(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "LowLimit") ?? string.Empty;
        }

        public uint GetNrOfRXPDO()
        {
            return (uint)ReadInt("DeviceInfo", "NrOfRXPDO", 0);
        }

        public uint GetNrOfTXPDO()
        {
            return (uint)ReadInt("DeviceInfo", "NrOfTXPDO", 0);
        }

        public int GetNrOfSupportedModules()
        {
            return ReadInt("SupportedModules", "NrOfEntries", 0);
        }

        /// <summary>
        /// The objects a module extends (its [MnSubExtends] list).
        /// </summary>
        public int GetNrOfSupportedObjects(int iSubModule)
        {
            return ReadInt("M" + iSubModule + "SubExtends", "NrOfEntries", 0);
        }

        public int GetObjectIndexModule(int iSubModule, int iEntry)
        {
            List<int> list = ReadList("M" + iSubModule + "SubExtends", "NrOfEntries");
            return iEntry >= 0 && iEntry < list.Count ? list[iEntry] : -1;
        }

        public int GetNrOfFixedObjects(int iSubModule)
        {
            return ReadInt("M" + iSubModule + "FixedObjects", "NrOfEntries", 0);
        }

        public int GetFixedObjectModule(int iSubModule, int iEntry)
        {
            List<int> list = ReadList("M" + iSubModule + "FixedObjects", "NrOfEntries");
            return iEntry >= 0 && iEntry < list.Count ? list[iEntry] : -1;
        }

        /// <summary>
        /// How many sub-indices a module adds to an object (its Count entry, else 1).
        /// </summary>
        public int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit)
        {
            string stSection = "M" + iSubModule + "SubExt" + iIndex.ToString("X4");
            bDataInBit = false;
            if (!_sections.ContainsKey(stSection))
                return 0;
            return ReadInt(stSection, "Count", 1);
        }

        /// <summary>
        /// The iNum-th (from 0) object index of the file that lies in the bounds.
        /// </summary>
        public uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum)
        {
            int n = 0;
            foreach (int nIndex in _liObjects)
            {
                if (nIndex < nLowerBound || nIndex > nUpperBound)
                    continue;
                if (n++ == iNum)
                    return (uint)nIndex;
            }
            return 0;
        }

        public int GetParameterIntValue(int nIndex, int nSubIndex)
        {
            return ReadIntValue(nIndex, nSubIndex, "0");
        }

        public string GetParameterName(int nIndex, int nSubIndex)
        {
            return Get(nIndex, nSubIndex, "ParameterName") ?? string.Empty;
        }

        public string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return GetEntry(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "ParameterName") ?? string.Empty;
        }

        public string GetObjectName(int nIndex, int nSubIndex)
        {
            return GetParameterName(nIndex, nSubIndex);
        }

        public string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return GetParameterName(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public bool GetPDOMapping(int nIndex, int nSubIndex)
        {
            return ReadInt(FindSection(nIndex, nSubIndex, 0, false), "PDOMapping", 0) != 0;
        }

        public bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return ReadInt(FindSection(nIndex, nSubIndex, iModule, bSubExtends), "PDOMapping", 0) != 0;
        }

        public string GetProductName()
        {
            return GetEntry("DeviceInfo", "ProductName") ?? string.Empty;
        }

        public string GetProductNameOfModule(int modulnr)
        {
            return GetEntry("M" + modulnr + "ModuleInfo", "ProductName") ?? string.Empty;
        }

        /// <summary>
        /// The number of sub-indices of an object (its SubNumber); with gaps allowed, the highest
        /// sub-index present plus one.
        /// </summary>
        public int GetSubNumber(int nIndex, bool bAllowGaps)
        {
            return GetSubNumber(nIndex, 0, bAllowGaps);
        }

        public int GetSubNumber(int nIndex, int iModule, bool bAllowGaps)
        {
            string stSection = FindSection(nIndex, -1, iModule, iModule > 0);
            if (stSection == null)
                return 0;
            if (!bAllowGaps)
                return ReadInt(stSection, "SubNumber", 0);
            int nHighest = -1;
            for (int nSub = 0; nSub <= 0xFF; nSub++)
                if (_sections.ContainsKey(stSection + "sub" + nSub.ToString("X")))
                    nHighest = nSub;
            return nHighest + 1;
        }

        /// <summary>
        /// The value of an object: a DCF's ParameterValue, else the DefaultValue.
        /// </summary>
        public string GetValue(int nIndex, int nSubIndex)
        {
            return Get(nIndex, nSubIndex, "ParameterValue") ?? GetDefaultValue(nIndex, nSubIndex);
        }

        public string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSection = FindSection(nIndex, nSubIndex, iModule, bSubExtends);
            return GetEntry(stSection, "ParameterValue") ?? GetEntry(stSection, "DefaultValue") ?? string.Empty;
        }

        public int ReadIntValue(int nIndex, int nSubIndex, string pszDefault)
        {
            long lValue;
            if (TryParse(GetValue(nIndex, nSubIndex), out lValue) || TryParse(pszDefault, out lValue))
                return (int)lValue;
            return 0;
        }

        public byte DCFGetNodeId()
        {
            return (byte)ReadInt("DeviceComissioning", "NodeID", 0);
        }

        public ushort DCFGetBaudrate()
        {
            return (ushort)ReadInt("DeviceComissioning", "Baudrate", 0);
        }

        public string DCFGetNodeName()
        {
            return GetEntry("DeviceComissioning", "NodeName") ?? string.Empty;
        }

        public bool DCFHasModuleList()
        {
            return _sections.ContainsKey("ConnectedModules");
        }

        public List<ushort> DCFGetModuleList()
        {
            return ReadList("ConnectedModules", "NrOfEntries").ConvertAll(n => (ushort)n);
        }

        /// <summary>
        /// The access rights of the SDO server channels (16#1200..16#127F), by their COB-ID
        /// client to server entry.
        /// </summary>
        public List<AccessType> GetSDOServerChannelAccessRights()
        {
            List<AccessType> list = new List<AccessType>();
            for (int nIndex = 0x1200; nIndex <= 0x127F; nIndex++)
                if (HasObject(nIndex, -1))
                    list.Add(HasObject(nIndex, 1) ? GetAccessType(nIndex, 1) : GetAccessType(nIndex, -1));
            return list;
        }

        public int GetModuleIdByIdentNr(ushort uiIdentNumber)
        {
            IList<ushort> list = GetModuleIdsByIdentNr(uiIdentNumber);
            return list.Count > 0 ? list[0] : -1;
        }

        /// <summary>
        /// The modules whose [MnModuleInfo] names this product number.
        /// </summary>
        public IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber)
        {
            List<ushort> list = new List<ushort>();
            for (int i = 1; i <= GetNrOfSupportedModules(); i++)
                if (ReadInt("M" + i + "ModuleInfo", "ProductNumber", -1) == usIdentNumber)
                    list.Add((ushort)i);
            return list;
        }

        public bool GetVendorNumber(out uint uiVendorNumber)
        {
            return GetUInt("DeviceInfo", "VendorNumber", out uiVendorNumber);
        }

        public bool GetProductNumber(out uint uiProductNumber)
        {
            return GetUInt("DeviceInfo", "ProductNumber", out uiProductNumber);
        }

        public bool GetProductRevision(out uint uiProductRevision)
        {
            return GetUInt("DeviceInfo", "RevisionNumber", out uiProductRevision);
        }

        public bool GetFileVersion(out byte byFileVersion)
        {
            uint uiValue;
            bool bFound = GetUInt("FileInfo", "FileVersion", out uiValue);
            byFileVersion = (byte)uiValue;
            return bFound;
        }

        public bool GetFileRevision(out byte byFileRevision)
        {
            uint uiValue;
            bool bFound = GetUInt("FileInfo", "FileRevision", out uiValue);
            byFileRevision = (byte)uiValue;
            return bFound;
        }

        private bool GetUInt(string stSection, string stKey, out uint uiValue)
        {
            long lValue;
            bool bFound = TryParse(GetEntry(stSection, stKey), out lValue);
            uiValue = (uint)lValue;
            return bFound;
        }

        public string GetFileName()
        {
            return Path.GetFileName(_stFilePath ?? string.Empty);
        }
    }
}
