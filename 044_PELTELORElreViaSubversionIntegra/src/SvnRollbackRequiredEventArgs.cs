using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Indicates that an atmoting action shall be rolled back
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnRollbackRequiredEventArgs : System.ComponentModel.HandledEventArgs
	{
		/// <summary>
		/// These fields are not readonly, but nothing in this class writes them after construction.
		/// </summary>
		private int _nProjectHandle;
		private Exception[] _reasons;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="nProjectHandle">see ProjectHandle</param>
		/// <param name="reasons">see Reasons</param>
		public SvnRollbackRequiredEventArgs(int nProjectHandle, Exception[] reasons)
		{
			_nProjectHandle = nProjectHandle;
			// The array is kept by reference, so a caller that changes it later also changes what
			// Reasons shows. A null array is accepted.
			_reasons = reasons;
		}

		/// <summary>
		///  ProjectHandle of project with failed trransaction
		/// </summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// transaction falure reason exceptions
		/// </summary>
		public Exception[] Reasons
		{
			get { return _reasons; }
		}
	}
}
