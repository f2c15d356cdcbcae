/*
 * Minimal variable reference for an absolute address, with no source position, flags or constant
 * value and an empty expression. RawDataLoader uses it to monitor raw memory.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	internal partial class VarRef : IVarRef
	{
		#region members
		private Guid _appGuid;
		private IAbsoluteAddressInfo _adrInfo;
		private IExpression _emptyExpression;
		#endregion
		#region methods
		public VarRef( Guid appGuid, IAbsoluteAddressInfo adrInfo )
		{
			// One EmptyExpression is created per instance, so WatchExpression returns the same
			// object each time.
			this._emptyExpression = new EmptyExpression();
			this._appGuid = appGuid;
			this._adrInfo = adrInfo;
		}

		public Guid ApplicationGuid
		{
			get
			{
				return _appGuid;
			}
		}

		public PELTELOR.ElreVia.Core.LanguageModel.IExpression WatchExpression
		{
			get
			{
				return _emptyExpression;
			}
		}

		/// <summary>
		/// Every flag reads false.
		/// </summary>
		public bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarRefFlag vrflag)
		{
			return false;
		}

		public PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition Position
		{
			get
			{
				return null;
			}
		}

		public PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo AddressInfo
		{
			get
			{
				return this._adrInfo;
			}
		}

		/// <summary>
		/// A null constant makes OnlineVariable.State report the monitored state instead of Ok.
		/// </summary>
		public Object ConstantValue
		{
			get
			{
				return null;
			}
		}
		#endregion
	}
}
