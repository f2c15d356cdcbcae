/*
 * Stores a source position as a project handle, an object guid, a combined position value and a
 * length. Position and PositionOffset each split the combined value with
 * PositionHelper.SplitPosition, while PositionCombination returns it unchanged.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
	using System;
	using PELTELOR.ElreVia.Core.LanguageModel;

	using PELTELOR.ElreVia.Utilities;

	#region MySourcePos
	///////////////////////////////////////////////////////////////////////////////

	internal class MySourcePosition : ISourcePosition
	{
		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nPosition;
		private short _nLength;
		public MySourcePosition( int nProjectHandle, Guid objectGuid, long nPosition, short nLength )
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			_nLength = nLength;
		}
		
		///////////////////////////////////////////////////////////////////////////////
		#region ISourcePosition Members

		public short Length
		{
			get
			{
				return _nLength;
			}
		}

		public long Position
		{
			get
			{
				long lPosition;
				short nOffset;
				// The split is recomputed on each read; neither part is stored.
				PositionHelper.SplitPosition( _nPosition, out lPosition, out nOffset );
				return lPosition;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		public short PositionOffset
		{
			get
			{
				long lPosition;
				short nOffset;
				PositionHelper.SplitPosition( _nPosition, out lPosition, out nOffset );
				return nOffset;
			}
		}

		public long PositionCombination
		{
			get
			{
				return _nPosition;
			}
		}

		#endregion ISourcePosition Members
		////////////////////////////////////////////////////////////////////////////////

		public int ProjectHandle
		{
			// Not among the ISourcePosition members; it returns the handle given to the
			// constructor.
			get
			{
				return _nProjectHandle;
			}
		}
	}
	
	#endregion

	//------------------------------------------------------------------
} /* namespace */
