using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Implement the <c>ISourcePosition</c>.<br/>
	/// </summary>
	class MySourcePosition : ISourcePosition
	{
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// Holds line and column packed into one value, the form PositionCombination returns
		/// unchanged.
		/// </summary>
		private long _nPosition;
		private short _nLength;
		/// <summary>
		/// The constructor.<br/>
		/// </summary>
		/// <param name="nProjectHandle">The project where the POU is.</param>
		/// <param name="objectGuid">the GUID pf the POU.</param>
		/// <param name="nPosition">The position of the code in the POU whitout offset splitted.</param>
		/// <param name="nLength">The length of the variable name.</param>
		public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nLength)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			// The length is a short, so a name longer than short.MaxValue cannot be stored here.
			_nLength = nLength;
		}
		/// <summary>
		/// Simply return the length.<br/>
		/// </summary>
		public short Length
		{
			get{ return _nLength;}
		}

		/// <summary>
		/// For TXT actually this is of no interest.<br/>
		/// </summary>
		public long Position
		{
			get
			{
				long lnLine;
				short snOffset;
				// Each access unpacks the combined value again; only the line part is returned
				// here.
				PositionHelper.SplitPosition(_nPosition, out lnLine, out snOffset);
				return lnLine;
			}
		}

		/// <summary>
		/// Simply return.<br/>
		/// </summary>
		public Guid ObjectGuid
		{
			get{ return _objectGuid;}
		}

		/// <summary>
		/// For TXT actually this is of no interest.<br/>
		/// </summary>
		public short PositionOffset
		{
			get
			{
				long lnLine;
				short snOffset;
				// Same unpacking as Position, returning only the column offset.
				PositionHelper.SplitPosition(_nPosition, out lnLine, out snOffset);
				return snOffset;
			}
		}
		/// <summary>
		/// The position combination is separated in <c>Position</c> and<br/>
		/// <c>Offset</c>.<br/>
		/// </summary>
		public long PositionCombination
		{
			// Returns the packed value as given to the constructor, without splitting it.
			get{ return _nPosition;}
		}

		/// <summary>
		/// Simply return.<br/>
		/// </summary>
		public int ProjectHandle
		{
			get{ return _nProjectHandle;}
		}
	}
}
