using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	/// <summary>
	/// Reads raw bytes of a memory area of an application by monitoring them as an absolute
	/// address.
	/// </summary>
	internal static class RawDataLoader
	{
		private const int TIMEOUT_MILLISECONDS = 5000;

		/// <summary>
		/// Registers a temporary monitoring expression, waits until it has a good value or the
		/// timeout passed, then removes it. Any other state is thrown as LoadingRawDataException.
		/// </summary>
		internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, ushort usArea, int nOffset, int nSize)
		{
			AbsoluteAddressInfo addressInfo = new AbsoluteAddressInfo(usArea, nOffset, 0, nSize);
			ImplicitVarRef varRef = new ImplicitVarRef(onlApp.ApplicationGuid, string.Format("%{0}:{1}", usArea, nOffset), addressInfo);
			OnlineVariable variable = new OnlineVariable(varRef, APEnvironment.OnlineMgr.MonitoringInstance, addressInfo);
			OnlineVarRef onlVarRef = variable.CreateOnlineVarRef();
			onlApp.AddMonitoringExpression(variable);
			onlVarRef.ResumeMonitoring();
			DateTime dtStart = DateTime.UtcNow;
			while (onlVarRef.State != VarRefState.Good && DateTime.UtcNow - dtStart < TimeSpan.FromMilliseconds(TIMEOUT_MILLISECONDS))
				Application.DoEvents();
			onlApp.RemoveMonitoringExpression(variable);
			VarRefState state = onlVarRef.State;
			byte[] raw = state == VarRefState.Good ? onlVarRef.RawValue : null;
			onlVarRef.SuspendMonitoring();
			variable.ReleaseVarRef(onlVarRef);
			if (state != VarRefState.Good)
				throw new LoadingRawDataException("raw data could not be loaded", state);
			return raw;
		}
	}
}
