/*
 * Wraps an untyped ArrayList in a GenericObject2 so that the attributes on the class and its field
 * govern how the list is stored and duplicated. Count, Add, Remove and the indexer pass straight
 * to that list, and TraceVariables replaces it whole.
 */
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Trace
{
	[TypeGuid( "{3112E610-45BB-4342-8438-EDBE1280748B}" )]
	[StorageVersion( "3.5.9.0" )]
	public class ArchivableArrayList : GenericObject2
	{
		[DefaultSerialization( "TraceSignals" )]
		[DefaultDuplication( DuplicationMethod.Link )]
		[StorageVersion( "3.5.9.0" )]
		ArrayList _traceVariables;

		public ArchivableArrayList()
		{
			_traceVariables = new ArrayList();
		}


		public ArrayList TraceVariables
		{
			get { return _traceVariables; }
			set { _traceVariables = value; }
		}

		public int Count
		{
			get { return _traceVariables.Count; }
		}
		public void Add( object obj )
		{
			_traceVariables.Add( obj );
		}
		public void Remove( object obj )
		{
			// ArrayList.Remove drops only the first equal item and does nothing when none matches.
			_traceVariables.Remove( obj );
		}
		public object this[int nIndex]
		{
			get { return _traceVariables[nIndex]; }
			set { _traceVariables[nIndex] = value; }
		}
	}
}
