using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// A variable reference that is only a name and an address, without an expression of its
	/// own: the implicit retain copy of a variable, or a memory range read as raw data.
	/// </summary>
	internal class ImplicitVarRef : IVarRef
	{
		private readonly string _stName;

		internal ImplicitVarRef(Guid applicationGuid, string stName, IAbsoluteAddressInfo addressInfo)
		{
			ApplicationGuid = applicationGuid;
			_stName = stName;
			AddressInfo = addressInfo;
		}

		public Guid ApplicationGuid { get; private set; }

		public IAddressInfo AddressInfo { get; private set; }

		public IExpression WatchExpression
		{
			get { return null; }
		}

		public ISourcePosition Position
		{
			get { return null; }
		}

		public object ConstantValue
		{
			get { return null; }
		}

		public bool GetFlag(VarRefFlag flag)
		{
			return false;
		}

		public override string ToString()
		{
			return _stName;
		}
	}

	/// <summary>
	/// A monitoring expression that only carries a prepared value to the implicit retain copy of a
	/// variable, written in the same service as the variable itself. It is never monitored.
	/// </summary>
	internal class ImplicitMonitoringExpression : IMonitoringExpression
	{
		internal ImplicitMonitoringExpression(ImplicitVarRef varRef)
		{
			VarRef = varRef;
		}

		public IVarRef VarRef { get; private set; }

		public object PreparedValue { get; set; }

		public byte[] PreparedRawValue { get; set; }

		public bool MonitoringSuspended
		{
			get { return true; }
		}

		public DateTime Timestamp { get; private set; }

		public VarRefState State { get; set; }

		public bool Forced { get; set; }

		public object Value
		{
			get { return null; }
		}

		public bool Reached
		{
			get { return false; }
		}

		public byte[] RawValue { get; set; }

		public IExpression Expression
		{
			get { return null; }
		}
	}
}
