/*
 * Exposes where a name or variable sits in an IEC POU by pairing a signature with an optional
 * language-model position. Nothing is cached, so each property reads the signature or the position
 * again.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// This is a convenience class to get the source position of a position in an IEC POU.
	/// </summary>
	[DebuggerDisplay( "Proj:{ProjectHandle} Obj:{m_sig.OrgName} PosId:{PositionId} Offset:{Offset} Length:{Length}" )]
	class SourcePos : ISourcePos
	{
		private ISignature2 m_sig;
		private ISourcePosition m_p;

		/// <summary>
		/// Only sig is required. If p is null, PositionId and Length return -1 and Offset returns
		/// 0.
		/// </summary>
		public SourcePos( ISignature2 sig, ISourcePosition p )
		{
			if (sig == null)
				throw new ArgumentNullException("sig");
			this.m_sig = sig;
			this.m_p = p;
		}

		#region ISourcePos Members

		public int ProjectHandle
		{
			get
			{
				// The project is looked up from the signature's library path on every read, and -1
				// means that no project matched.
				IProject proj = LibH.GetProjectById( m_sig.LibraryPath );
				if (proj != null)
					return proj.Handle;
				else
					return -1;
			}
		}

		public Guid ObjectGuid
		{
			get { return this.m_sig.ObjectGuid; }
		}

		public long PositionId
		{
			get
			{
				if (m_p != null)
					return this.m_p.Position;
				else
					return -1;
			}
		}

		public short Offset
		{
			get
			{
				if (m_p != null)
					return this.m_p.PositionOffset;
				else
					return 0;
			}
		}

		public short Length
		{
			get
			{
				if (m_p != null)
					return this.m_p.Length;
				else
					return -1;
			}
		}

		#endregion
	}
}
