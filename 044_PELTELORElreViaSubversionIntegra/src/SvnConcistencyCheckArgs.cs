using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Event data for a consistency check of a project.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnConcistencyCheckArgs : EventArgs
	{
		private readonly int _nProjectHandle;
		private readonly ISvnCheckReporter _reporter;
		private readonly bool _bIsVersioned;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="nProjectHandle">see ProjectHandle</param>
		/// <param name="bIsVersioned">see IsVersioned</param>
		/// <param name="reporter">see Reporter</param>
		public SvnConcistencyCheckArgs(int nProjectHandle, bool bIsVersioned, ISvnCheckReporter reporter)
		{
			// The reporter is stored even when null. Handlers that write results should check it
			// before calling.
			_nProjectHandle = nProjectHandle;
			_reporter = reporter;
			_bIsVersioned = bIsVersioned;
		}

		/// <summary>
		/// Receives the results of the check.
		/// </summary>
		public ISvnCheckReporter Reporter
		{
			// The same reporter is handed to every handler of the event, so it collects the
			// messages of all handlers.
			get { return _reporter; }
		}

		/// <summary>
		/// ProjectHandle of the checked project.
		/// </summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Is the checked project versioned?
		/// </summary>
		public bool IsVersioned
		{
			get { return _bIsVersioned; }
		}
	}
}
