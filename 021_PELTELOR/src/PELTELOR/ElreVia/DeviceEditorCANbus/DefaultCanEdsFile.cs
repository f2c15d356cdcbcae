/*
 * Wraps a parsed CanEdsFile behind the ICanEdsFile interfaces, so callers that hold only an
 * interface reference can query objects, limits, modules and DCF data of a CANopen device
 * description. CanEdsFile(stream, path) creates the wrapped instance and must run before any other
 * member, because every other member reads through _edsfile. Members pass their arguments on
 * unchanged. Results of enum type are cast to int, and the SDO access rights come back as a newly
 * built list of integers.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.EdsFiles;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Klasse für die Bereitstellung von Zusatzinformationen zu einem Slave
	/// </summary>
	public class DefaultCanEdsFile : ICanEdsFile6, ICanEdsFile5
	{
		/// <summary>
		/// Parsed EDS/DCF content; it stays null until CanEdsFile(stream, path) is called, so
		/// accessing any member before that fails with a null reference.
		/// </summary>
		private CanEdsFile _edsfile;

		#region ICanEdsFile Member

		/// <summary>
		/// Parses the stream into a new CanEdsFile and replaces any earlier one; the path travels
		/// with the stream, and closing the stream is left to the caller.
		/// </summary>
		public void CanEdsFile(Stream stream, string stFilePath)
		{
			_edsfile = new CanEdsFile(stream, stFilePath);
		}

		public bool HasModules
		{
			get 
			{
				return _edsfile.bHasModules;
			}
		}

		public Hashtable Modules
		{
			get 
			{ 
				return _edsfile.Modules;
			}
		}

		public int NbrSupportedObjects
		{
			get 
			{
				return _edsfile.nSupportedObjects;
			}
		}

		/// <summary>
		/// The access type is returned as its integer value; EDSFileHelper casts it back to
		/// AccessType.
		/// </summary>
		public int GetAccessType(int nIndex, int nSubIndex)
		{
			return (int)_edsfile.GetAccessType(nIndex, nSubIndex);
		}

		public string GetAccessTypeString(int nIndex, int nSubIndex)
		{
			return _edsfile.GetAccessTypeString(nIndex, nSubIndex);
		}

		/// <summary>
		/// Static helper on CanEdsFile that never touches _edsfile, so it works before any file is
		/// loaded; the string is passed by ref, so the callee may change it.
		/// </summary>
		public int GetBase(ref string str)
		{
			return PELTELOR.ElreVia.EdsFiles.CanEdsFile.GetBase(ref str);
		}

		/// <summary>
		/// Returns the data type enum as an int, whereas GetDataTypeIndex returns the numeric index
		/// that EDSFileHelper.GetDataType maps to IEC types.
		/// </summary>
		public int GetDataType(int nIndex, int nSubIndex)
		{
			return (int)_edsfile.GetDataType(nIndex, nSubIndex);
		}

		public int GetDataTypeIndex(int nIndex, int nSubIndex)
		{
			return _edsfile.GetDataTypeIndex(nIndex, nSubIndex);
		}

		public string GetDefaultValue(int nIndex, int nSubIndex)
		{
			return _edsfile.GetDefaultValue(nIndex, nSubIndex);
		}

		public int GetHighLimit(int nIndex, int nSubIndex)
		{
			return _edsfile.GetHighLimit(nIndex, nSubIndex);
		}

		public int GetLowLimit(int nIndex, int nSubIndex)
		{
			return _edsfile.GetLowLimit(nIndex, nSubIndex);
		}

		public uint GetNrOfRXPDO()
		{
			return _edsfile.GetNrOfRXPDO();
		}

		public int GetNrOfSupportedModules()
		{
			return _edsfile.GetNrOfSupportedModules();
		}

		public int GetNrOfSupportedObjects(int iSubModule)
		{
			return _edsfile.GetNrOfSupportedObjects(iSubModule);
		}

		public uint GetNrOfTXPDO()
		{
			return _edsfile.GetNrOfTXPDO();
		}

		/// <summary>
		/// Returns the index of the iNum-th object whose index lies between the bounds;
		/// EDSFileHelper counts iNum from 1 up to NbrSupportedObjects with bounds 0 and 0xFFFF.
		/// </summary>
		public uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum)
		{
			return _edsfile.GetObjectIndexInRange(nLowerBound, nUpperBound,  iNum);
		}

		public int GetObjectIndexModule(int iSubModule, int iEntry)
		{
			return _edsfile.GetObjectIndexModule(iSubModule, iEntry);
		}

		/// <summary>
		/// bDataInBit tells the caller whether the returned count means bits rather than
		/// subindices; EDSFileHelper picks its bitwise mapping path from it.
		/// </summary>
		public int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit)
		{
			return _edsfile.GetObjectModuleCount(iSubModule, iIndex, out bDataInBit);
		}

		public int GetParameterIntValue(int nIndex, int nSubIndex)
		{
			return _edsfile.GetParameterIntValue(nIndex, nSubIndex);
		}

		public string GetParameterName(int nIndex, int nSubIndex)
		{
			return _edsfile.GetParameterName(nIndex, nSubIndex);
		}

		public bool GetPDOMapping(int nIndex, int nSubIndex)
		{
			return _edsfile.GetPDOMapping(nIndex, nSubIndex);
		}

		public string GetProductName()
		{
			return _edsfile.GetProductName();
		}

		public string GetProductNameOfModule(int modulnr)
		{
			return _edsfile.GetProductNameOfModule(modulnr);
		}

		public int GetSubNumber(int nIndex, bool bAllowGaps)
		{
			return _edsfile.GetSubNumber(nIndex, bAllowGaps);
		}

		public string GetValue(int nIndex, int nSubIndex)
		{
			return _edsfile.GetValue(nIndex, nSubIndex);
		}

		public bool HasObject(int nIndex, int nSubIndex)
		{
			return _edsfile.HasObject(nIndex, nSubIndex);
		}

		public int ReadIntValue(int nIndex, int nSubIndex, string pszDefault)
		{
			return _edsfile.ReadIntValue(nIndex, nSubIndex, pszDefault);
		}

		#endregion

		#region ICanEdsFile2 Member


		public int GetNrOfFixedObjects(int iSubModule)
		{
			return _edsfile.GetNrOfFixedObjects(iSubModule);
		}

		public int GetFixedObjectModule(int iSubModule, int iEntry)
		{
			return _edsfile.GetFixedObjectModule(iSubModule, iEntry);
		}

		public byte DCFGetNodeId()
		{
			return _edsfile.DCFGetNodeId();
		}

		public ushort DCFGetBaudrate()
		{
			return _edsfile.DCFGetBaudrate();
		}

		public string DCFGetNodeName()
		{
			return _edsfile.DCFGetNodeName();
		}

		public List<ushort> DCFGetModuleList()
		{
			return _edsfile.DCFGetModuleList();
		}

		public bool IsCANopenDCF
		{
			get
			{
				return _edsfile.IsCANopenDCF;
			}
		}

		public bool IsCANopenEDS
		{
			get
			{
				return _edsfile.IsCANopenEDS;
			}
		}

		public string GetObjectName(int nIndex, int nSubIndex)
		{
			return _edsfile.GetObjectName(nIndex, nSubIndex);
		}

		#endregion

		#region ICanEdsFile3 Member



		/// <summary>
		/// Builds a new list in the order of the wrapped result, converting each AccessType to its
		/// integer value; an empty result gives an empty list.
		/// </summary>
		public List<int> GetSDOServerChannelAccessRights()
		{
			List<int> rights = new List<int>();
			foreach(AccessType at in _edsfile.GetSDOServerChannelAccessRights())
			{
				rights.Add((int)at);
			}
			return rights;
		}

		#endregion

		#region ICanEdsFile5 Member

		public bool DCFHasModuleList()
		{
			return _edsfile.DCFHasModuleList();
		}

		public int GetModuleIdByIdentNr(ushort uiIdentNumber)
		{
			return _edsfile.GetModuleIdByIdentNr(uiIdentNumber);
		}

		/// <summary>
		/// In the module-aware overloads, iModule selects the module section to search
		/// (EDSFileHelper passes -1 when there is no module), and bSubExtends is true for
		/// module-extended profile objects.
		/// </summary>
		public bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetPDOMapping(nIndex, nSubIndex, iModule, bSubExtends);
		}

		public int GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return (int)_edsfile.GetAccessType(nIndex, nSubIndex, iModule, bSubExtends);			
		}

		public int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetDataTypeIndex(nIndex, nSubIndex, iModule, bSubExtends);			
		}

		public string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetDefaultValue(nIndex, nSubIndex, iModule, bSubExtends);						
		}

		public string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetParameterName(nIndex, nSubIndex, iModule, bSubExtends);									
		}

		public int GetSubNumber(int nIndex, int iModule, bool bAllowGaps)
		{
			return _edsfile.GetSubNumber(nIndex, iModule, bAllowGaps);									
		}

		public string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetValue(nIndex, nSubIndex, iModule, bSubExtends);												
		}

		public bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.HasObject(nIndex, nSubIndex, iModule, bSubExtends);													
		}

		public string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetObjectName(nIndex, nSubIndex, iModule, bSubExtends);													
		}

		public string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetHighLimitString(nIndex, nSubIndex, iModule, bSubExtends);													
		}

		public string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _edsfile.GetLowLimitString(nIndex, nSubIndex, iModule, bSubExtends);													
		}

		public IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber)
		{
			return _edsfile.GetModuleIdsByIdentNr(usIdentNumber);			
		}

		/// <summary>
		/// The product revision, used to identify a special release
		/// of a product.
		/// </summary>
		public bool GetProductRevision(out uint uiProductRevision)
		{
			// Both the bool result and the out value come straight from the wrapped file.
			return _edsfile.GetProductRevision(out uiProductRevision);			
		}

		/// <summary>
		/// The file version of the EDS file.
		/// </summary>
		public bool GetFileVersion(out byte byFileVersion)
		{
			return _edsfile.GetFileVersion(out byFileVersion);			
		}

		/// <summary>
		/// The file revision of the EDS file.
		/// </summary>
		public bool GetFileRevision(out byte byFileRevision)
		{
			return _edsfile.GetFileRevision(out byFileRevision);
		}

		#endregion
	}
}
