/*
 * Describes process data objects as plain data: a PDOITEM holds its own settings, an Exclude list
 * and an ordered list of PDOITEMENTRY entries. Each class has a Clone that copies another
 * instance's state into the existing object, and an IsEqual that compares a chosen subset of
 * fields. PDOITEM.Clone deep-copies its entries by building a new PDOITEMENTRY for each one and
 * cloning into it. PDOITEM.IsEqual walks its entries in pairs and hands its name flag down to
 * PDOITEMENTRY.IsEqual.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

#endregion

namespace PELTELOR.ElreVia.Ethercat
{
	#region Class PDOITEMENTRY
	/// <summary>
	/// <para>PDOITEMENTRY-Klasse.</para>
	/// </summary>
	/// <exclude/>
	public class PDOITEMENTRY
	{
		#region Fields Management
		public UInt32			uiIndex = 0;
		public UInt16			usSubIndex = 0;
		public string			sName = String.Empty;
		public string			sDataType = String.Empty;
		public UInt32			uiSize = 0;
		public UInt32			uiOffs = 0;
		/// <summary>
		/// These keyed string tables are copied by Clone but are never looked at by IsEqual.
		/// </summary>
		public LDictionary<string, string> _dictMappingVariable = new LDictionary<string, string>();
		public LDictionary<string, string> _dictComments = new LDictionary<string, string>();
		public bool				bDependOnSlot = false;
		public bool				bDependOnSlotGroup = false;
		public bool				bAlwaysMapping = false;
		public AlwaysMappingMode mappingMode;
		public LDictionary<string, string> _dictIecAddress = new LDictionary<string, string>();
		public bool bEntryFromDevDesc = false;
		#endregion

		#region Methods Management
		/// <summary>
		/// Copies the original into this existing instance rather than returning a new object. The
		/// three tables are filled on top of whatever they already hold, with nothing cleared
		/// first. PDOITEM.Clone always calls this on a freshly built entry, so in that path the
		/// tables start empty.
		/// </summary>
		public void Clone(PDOITEMENTRY original)
		{
			uiIndex = original.uiIndex;
			usSubIndex = original.usSubIndex;
			uiSize = original.uiSize;
			uiOffs = original.uiOffs;
			sName = original.sName;
			sDataType = original.sDataType;
			foreach (var varDef in original._dictMappingVariable)
			{
				_dictMappingVariable.Add(varDef.Key, varDef.Value);
			}
			// Comments are written through the indexer, so for a key that is already present the
			// original's value replaces the current one.
			foreach(var comDef in original._dictComments)
			{
				_dictComments[comDef.Key] = comDef.Value;
			}
			bDependOnSlot = original.bDependOnSlot;
			bDependOnSlotGroup = original.bDependOnSlotGroup;
			bAlwaysMapping = original.bAlwaysMapping;
			mappingMode = original.mappingMode;
			foreach (var iecAddDef in original._dictIecAddress)
			{
				_dictIecAddress.Add(iecAddDef.Key, iecAddDef.Value);
			}
			bEntryFromDevDesc = original.bEntryFromDevDesc;
		}

		/// <summary>
		/// Returns false at the first field that differs. Only index, subindex, size, offset and
		/// data type are always compared, plus the name when bIgnoreName is false. The tables, slot
		/// flags, mapping settings and bEntryFromDevDesc have no effect on the result.
		/// </summary>
		public bool IsEqual(PDOITEMENTRY compare, bool bIgnoreName)
		{
			if (uiIndex != compare.uiIndex)
				return false;
			if (usSubIndex != compare.usSubIndex)
				return false;
			if (uiSize != compare.uiSize)
				return false;
			if (uiOffs != compare.uiOffs)
				return false;
			if (bIgnoreName == false && sName != compare.sName)
				return false;
			if (sDataType != compare.sDataType)
				return false;
			return true;
		}
		#endregion
	}
	#endregion

	#region Class PDOITEM
	/// <summary>
	/// <para>PDOITEM-Klasse.</para>
	/// </summary>
	/// <exclude/>
	public class PDOITEM
	{
		#region Fields Management
		/// <summary>
		/// This count is kept apart from Entry.Count, and IsEqual compares both of them.
		/// </summary>
		public int				iPdoEntryCount = 0;
		public PDOTYPE			Type;
		public UInt32			uiIndex = 0;
		public string			sName;
		public List<UInt32>     Exclude = new List<UInt32>();
		public List<PDOITEMENTRY> Entry = new List<PDOITEMENTRY>();
		public bool				bFixed = false;
		public bool				bMandatory = false;
		public bool				bVirtual = false;
		/// <summary>
		/// A value of -1 in these integer fields is their default before any assignment.
		/// </summary>
		public int				iSm = -1;
		public int				iExpectedSm = -1;
		public int				iSyncUnit = -1;
		public int               iConfigIndex = -1;
		public bool				bNoChannels = false;
		public bool				bDependOnSlot = false;
		public bool				bDependOnSlotGroup = false;
		public bool				bIsLogicalParameter = false;
		public bool				bIsMappingVisable = false;
        public Guid             moduleGuid = Guid.Empty;
		public bool				bOverwrittenByModule = false;
		public bool				bOverwrittenByModuleDefined = false;
		public bool				bIsMDPModule = false;
		public uint				uiModuleNumber = 0;
		#endregion

		#region Methods Management
		/// <summary>
		/// Exclude and Entry are cleared before copying, so cloning into a used item replaces its
		/// lists rather than adding to them. A null list on the original leaves the matching list
		/// here empty. Every entry is deep-copied, so later edits to the clone's entries do not
		/// reach the original. bIsMappingVisable is not assigned and keeps its current value.
		/// </summary>
		public void Clone(PDOITEM original)
		{
			iPdoEntryCount = original.iPdoEntryCount;
			Type = original.Type;
			uiIndex = original.uiIndex;
			sName = original.sName;
			
			Exclude.Clear();
			if (original.Exclude != null)
			{
				foreach (UInt32 exclude in original.Exclude)
				{
					Exclude.Add(exclude);
				}
			}

			Entry.Clear();
			if (original.Entry != null)
			{
				foreach (PDOITEMENTRY entry in original.Entry)
				{
					PDOITEMENTRY newEntry = new PDOITEMENTRY();
					newEntry.Clone(entry);
					Entry.Add(newEntry);
				}
			}
			bFixed = original.bFixed;
			bMandatory = original.bMandatory;
			bVirtual = original.bVirtual;
			iSm = original.iSm;
			iExpectedSm = original.iExpectedSm;
			iSyncUnit = original.iSyncUnit;
            iConfigIndex = original.iConfigIndex;
			bNoChannels = original.bNoChannels;
			bDependOnSlot = original.bDependOnSlot;
			bDependOnSlotGroup = original.bDependOnSlotGroup;
			bIsLogicalParameter = original.bIsLogicalParameter;
			bOverwrittenByModule = original.bOverwrittenByModule;
			bOverwrittenByModuleDefined = original.bOverwrittenByModuleDefined;
			bIsMDPModule = original.bIsMDPModule;
			uiModuleNumber = original.uiModuleNumber;
			moduleGuid = original.moduleGuid;
		}

		public bool IsEqual(PDOITEM compare)
		{
			// Uses the full comparison with nothing ignored: names, sync manager and config index
			// must all match.
			return IsEqual(compare, false, false, false);
		}

		/// <summary>
		/// Fields are compared in order (entry count, Exclude, Entry, then the scalar fields), and
		/// the method stops at the first difference. iExpectedSm, iSyncUnit, the slot flags and the
		/// module fields are not compared.
		/// </summary>
		public bool IsEqual(PDOITEM compare, bool bIgnoreSm, bool bIgnoreName, bool bIgnoreConfigIndex)
		{
			if(iPdoEntryCount != compare.iPdoEntryCount)
				return false;
			if(Exclude.Count != compare.Exclude.Count)
				return false;
			// Comparison is by position, so the same values in a different order count as a
			// difference. For example, Exclude [0x1A00, 0x1A01] against [0x1A01, 0x1A00] returns
			// false.
			for(int i = 0; i < Exclude.Count; i++)
			{
				if(Exclude[i] != compare.Exclude[i])
					return false;
			}
			if(Entry.Count != compare.Entry.Count)
				return false;
			for(int i = 0; i < Entry.Count; i++)
			{
				// Entries are also matched by position, and bIgnoreName is passed down so that
				// entry names are ignored whenever the item name is.
				if(Entry[i].IsEqual(compare.Entry[i], bIgnoreName) == false)
					return false;
			}
			if(Type != compare.Type)
				return false;
			if(uiIndex != compare.uiIndex)
				return false;
			if(bIgnoreName == false && sName != compare.sName)
				return false;
			if(bFixed != compare.bFixed)
				return false;
			if(bMandatory != compare.bMandatory)
				return false;
			if(bVirtual != compare.bVirtual)
				return false;
			if(bIgnoreSm == false && iSm != compare.iSm)
				return false;
			if(bIgnoreConfigIndex == false && iConfigIndex != compare.iConfigIndex)
				return false;
			if(bNoChannels != compare.bNoChannels)
				return false;
			if(bIsLogicalParameter != compare.bIsLogicalParameter)
				return false;
		    return true;
		}
		#endregion
	}
	#endregion
}
