/*
 * Describes SDO entries by object index and sub-index with data type, value and error flags, and a
 * manager bound to a meta object that creates, loads and saves them.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [ReleasedInterface]
	public interface ISDO {
		uint Index { get; set; }
		ushort SubIndex { get; set; }
		TypeClass DataType { get; set; }
		SDOType Type { get; set; }
		string Name { get; set; }
		string Value { get; set; }
		string Comment { get; set; }
	    bool AbortIfError { get; set; }
	    bool JumpToLineIfError { get; set; }
	    /// <summary>
	    /// Read-only, unlike the two error flags, so the jump target cannot be set through this
	    /// interface.
	    /// </summary>
	    uint JumpToLine { get;}
	}

    [ReleasedInterface]
    public interface ISDOManager  {
		ISDO CreateSDO (uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue);
		ISDO CreateSDO (uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue, SDOType eType);

		IList<ISDO> LoadSDOs ();
		void SaveSDOs (IList<ISDO> lSDOs);

		IMetaObject MetaObject {get; set;}
	}
}
