/*
 * Holds the editable configuration of a Sercos III slave device as plain public fields, with a
 * list of per-module records. Every collection is created at construction, so code can add to it
 * without a null check unless a field is later reassigned.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	using System;
	using System.Collections;
    using System.Collections.Generic;
	
	/// <summary>
	/// Has no methods beyond the constructor, so nothing here keeps related fields, such as the
	/// lists and the bit sizes, in step with each other.
	/// </summary>
	internal class Sercos3SlaveData
	{
        public Sercos3SlaveData()
		{
		}

        public ConnectionCheck ConnectionCheck = ConnectionCheck.Async;
        
        /// <summary>
        /// Untyped ArrayLists: their element types are set only by the code that fills them, and
        /// reads need a cast.
        /// </summary>
        public ArrayList cp2params = new ArrayList();
        public ArrayList cp3params = new ArrayList();
        public ArrayList cp4params = new ArrayList();

        public ArrayList cp2ModuleParams = new ArrayList();
        public ArrayList cp3ModuleParams = new ArrayList();
        public ArrayList cp4ModuleParams = new ArrayList();

        public ArrayList inputvariables = new ArrayList();
        public ArrayList outputvariables = new ArrayList();


        public ArrayList connections = new ArrayList();
        public ArrayList functionGroups = new ArrayList();
        public ArrayList moduleTypeCodes = new ArrayList();
        public ArrayList ATList = new ArrayList();
        public ArrayList MDTList = new ArrayList();

        public List<Sercos3ModuleData> moduleList = new List<Sercos3ModuleData>();

        /// <summary>
        /// Starts as the text 0 rather than empty, while stDeviceID starts empty rather than null.
        /// </summary>
        public string stSercosAddress = "0";
        public bool bOptional;
        public ushort usTopologicalAddress;
        public int iVendorCode;
        public string stDeviceID = string.Empty;

        public bool bVendorCheck;
        public bool bDeviceIdCheck;
        /// <summary>
        /// The cycle factor starts at 1, while the other numeric fields start at 0.
        /// </summary>
        public uint uiCycleFactor = 1;
        public uint uiFSP;

        public uint uiConnectionNumber;
        public bool bConnectionByLength;
        public bool bModuleDiagnosis;
        public uint uiNumberDiagnosisBits;
        public uint uiATBitSize;
        public uint uiMDTBitSize;
        public bool bSmpIO;
        public List<uint> scptypes = new List<uint>();

        public List<uint> liRegplacedFgEidn = new List<uint>();
        public List<ReplaceFgParam> liReplaceFgParam = new List<ReplaceFgParam>();
        public List<uint> liIecModIds = new List<uint>();

        /// <summary>
        /// Keyed by uint; Dictionary.Add throws on an existing key, so writers must check first or
        /// use the indexer.
        /// </summary>
        public Dictionary<uint, FunctionGroupItem> dictSMPGroups = new Dictionary<uint, FunctionGroupItem>();

        public List<SafetyConnectionSMP> liSafetyConnection = new List<SafetyConnectionSMP>();
    }

    /// <summary>
    /// Per-module record kept in moduleList; ObjectGuid starts as Guid.Empty until assigned, and
    /// paramlist starts empty.
    /// </summary>
    internal class Sercos3ModuleData
    {
        public Sercos3ModuleData()
        {
        }
        public Guid ObjectGuid = Guid.Empty;
        public List<Sercos3ExportParameterData> paramlist = new List<Sercos3ExportParameterData>();

    }
}
