/*
 * Models PDOs: each has a communication index, a COB-ID, timing and transmission settings and a
 * list of mappings giving object index, sub-index and bit length. A manager tied to a meta object
 * creates PDOs and mappings and loads or saves PDO lists.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[ReleasedInterface]
	public interface IPDO {
		uint  CommunicationIndex { get; }
		string Name { get; }
		IPDOCOBID  COBID { get; }
		uint Length { get; }
		PDOType  eType { get; }
		uint EventTime { get; set; }
		uint InhibitTime { get; set; }
		ushort TransmissionType { get; set; }
		bool ProcessByCANopenManager { get; set; }
		IList<IPDOMapping> Mapping { get; }
	}

	[ReleasedInterface]
	public interface IPDOCOBID {
		string COBIDFormula { get; set; }
		bool Enabled { get; set; }
		bool RTR { get; set; }
		uint CANID { get; set; }
	}


	[ReleasedInterface]
	public interface IPDOManager {
		IPDO CreatePDO (PDOType eType, uint uiIndex );
		IPDOMapping CreateMapping ( uint uiIndex, ushort usSubIndex, uint uiBitLength );

		/// <summary>
		/// Loading and saving both take the PDO direction, so each direction's list is handled
		/// separately.
		/// </summary>
		IList<IPDO> LoadPDOs (PDOType eType );
		void SavePDOs (PDOType eType, IList<IPDO> lPDOs );

		IMetaObject MetaObject {get; set;}
	}

	[ReleasedInterface]
	public interface IPDOMapping {
		string Name { get; }
		uint Index { get; set; }
		ushort SubIndex { get; set; }
		uint BitLength { get; set; }
	}

}
