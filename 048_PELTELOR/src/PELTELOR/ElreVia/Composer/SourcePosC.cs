/*
 * Holds a source position as plain values fixed at construction, so it needs no signature and
 * never changes afterwards. The combined position passed in is split once into a position id and
 * an offset.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// This is a convenience class to get the source position of a position in an IEC POU.
	/// </summary>
	[DebuggerDisplay( "Proj:{ProjectHandle} PosId:{PositionId} Offset:{Offset} Length:{Length}" )]
	public class SourcePosC : ISourcePos
	{
		private int m_nProj;
		private Guid m_gdObj;
		private long m_lPosId;
		private short m_sOffset;
		private short m_sLen;

		/// <summary>
		/// Without a length argument, the length is stored as 0.
		/// </summary>
		public SourcePosC( int nProj, Guid gdObj, long lPos ) : this( nProj, gdObj, lPos, 0 )
		{
		}

		public SourcePosC( int nProj, Guid gdObj, long lPos, short sLen )
		{
			this.m_nProj = nProj;
			this.m_gdObj = gdObj;
			PositionHelper.SplitPosition( lPos, out m_lPosId, out m_sOffset );
			m_sLen = sLen;
		}

		#region ISourcePos Members

		public int ProjectHandle
		{
			get { return this.m_nProj; }
		}

		public Guid ObjectGuid
		{
			get { return this.m_gdObj; }
		}

		public long PositionId
		{
			get { return this.m_lPosId; }
		}

		public short Offset
		{
			get { return this.m_sOffset; }
		}

		public short Length
		{
			get { return this.m_sLen; }
		}

		#endregion

		/// <summary>
		/// Takes the project handle and object guid from the object's meta object, and passes lPos
		/// through to be split into id and offset.
		/// </summary>
		public static SourcePosC Create( IObject o, long lPos )
		{
			return new SourcePosC( o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid, lPos );
		}
	}
}
