/*
 * Defines how a device description file is chosen and read. A factory reports through GetMatch
 * whether it wants to supply the file for a device, and returns that file through GetEdsFile.
 * ICanEdsFile exposes lookups keyed by an object index and sub-index, plus module and PDO counts.
 * Each numbered successor inherits all earlier versions and adds members, so ICanEdsFile6 carries
 * the whole contract; ICanEdsFile5 repeats several lookups with a module argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Determines whether the EDSService will create another EDSFile as the master 
	/// for a device. A factory calls GetMatch to determine if it wants to decide which device file is to be used
	/// </summary>
	[ReleasedInterface]
	public interface ICANEdsFactory
	{
		bool  GetMatch (IDeviceObject device);
		ICanEdsFile  GetEdsFile (IDeviceObject device);
	}

    /// <summary>
    /// Methods and properties for handling a device file
    /// </summary>
    [ReleasedInterface]
    public interface ICanEdsFile
    {
        /// <summary>
        /// An ordinary method, not a constructor, that receives the file content as a stream along
        /// with the file path.
        /// </summary>
        void CanEdsFile(Stream stream, string stFilePath);

        bool HasModules {get;}
        Hashtable Modules { get; }
        int NbrSupportedObjects { get; }
        int GetAccessType (int nIndex, int nSubIndex);
        string GetAccessTypeString (int nIndex, int nSubIndex);
        /// <summary>
        /// The string is passed by ref, so an implementation can replace the caller's string as
        /// well as returning an int.
        /// </summary>
        int GetBase (ref string str);
        /// <summary>
        /// Callers get an obsolete warning pointing to GetDataTypeIndex, which takes the same index
        /// and sub-index.
        /// </summary>
        [Obsolete("GetDataType method is obsolete. Use GetDataTypeIndex.")]
        int GetDataType (int nIndex, int nSubIndex);
        int GetDataTypeIndex (int nIndex, int nSubIndex);

        string GetDefaultValue (int nIndex, int nSubIndex);
        int GetHighLimit (int nIndex, int nSubIndex);
        int GetLowLimit (int nIndex, int nSubIndex);
        uint GetNrOfRXPDO();
        int GetNrOfSupportedModules();
        int GetNrOfSupportedObjects (int iSubModule);
        uint GetNrOfTXPDO();
        uint GetObjectIndexInRange (int nLowerBound, int nUpperBound, int iNum);
        int GetObjectIndexModule (int iSubModule, int iEntry);
        /// <summary>
        /// bDataInBit is an out value that every implementation must assign before returning, so
        /// callers need not initialize it.
        /// </summary>
        int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit);
        int GetParameterIntValue (int nIndex, int nSubIndex);
        string GetParameterName (int nIndex, int nSubIndex);
        bool  GetPDOMapping (int nIndex, int nSubIndex);
        string GetProductName();
        string GetProductNameOfModule (int modulnr);
        int GetSubNumber (int nIndex, bool bAllowGaps);
        string GetValue (int nIndex, int nSubIndex);
        bool  HasObject (int nIndex, int nSubIndex);
        int ReadIntValue (int nIndex, int nSubIndex, string pszDefault);
    }


    /// <summary>
    /// Methods and properties for handling a device file
    /// </summary>
    [ReleasedInterface]
    public interface ICanEdsFile2 : ICanEdsFile
    {
        string GetObjectName(int nIndex, int nSubIndex);
        int GetNrOfFixedObjects(int iSubModule);
        int GetFixedObjectModule(int iSubModule, int iEntry);

        byte DCFGetNodeId();
        ushort DCFGetBaudrate();
        string DCFGetNodeName();
        bool DCFHasModuleList();
        List<ushort> DCFGetModuleList();
        bool IsCANopenDCF{ get; }
        bool IsCANopenEDS{ get; }
    }

    /// <summary>
    /// Repeating bases it already inherits adds nothing in C#; implementers still write each member
    /// once.
    /// </summary>
    [ReleasedInterface]
    public interface ICanEdsFile3 : ICanEdsFile2, ICanEdsFile
    {
        List<int> GetSDOServerChannelAccessRights();
    }

    [ReleasedInterface]
    public interface ICanEdsFile4 : ICanEdsFile3, ICanEdsFile2, ICanEdsFile
    {
        int  GetModuleIdByIdentNr (ushort uiIdentNumber);
    }

    [ReleasedInterface]
    public interface ICanEdsFile5 : ICanEdsFile4, ICanEdsFile3, ICanEdsFile2, ICanEdsFile
    {
        /// <summary>
        /// Overloads of earlier lookups with two extra arguments, a module number and the
        /// bSubExtends flag; the limit getters here return strings, unlike the int GetHighLimit and
        /// GetLowLimit.
        /// </summary>
        bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        int GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        int GetSubNumber(int nIndex, int iModule, bool bAllowGaps);
        string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
        string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
    }

    [ReleasedInterface]
    public interface ICanEdsFile6 : ICanEdsFile5, ICanEdsFile4, ICanEdsFile3, ICanEdsFile2, ICanEdsFile
    {
        /// <summary>
        /// Returns a list rather than the single int of GetModuleIdByIdentNr, so one ident number
        /// can yield several module IDs.
        /// </summary>
        IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber);
        /// <summary>
        /// These three return a bool and deliver the value through an out parameter, which must be
        /// assigned even when the bool is false.
        /// </summary>
        bool GetProductRevision(out uint uiProductRevision);
        bool GetFileVersion(out byte byFileVersion);
        bool GetFileRevision(out byte byFileRevision);
    }
}
