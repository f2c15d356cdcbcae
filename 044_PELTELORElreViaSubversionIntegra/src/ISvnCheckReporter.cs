using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Receives the messages of a consistency check.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnCheckReporter
	{
		/// <summary>
		/// Reports an information.
		/// </summary>
		void ReportInfo(int nProjectHandle, string stInfo);

		/// <summary>
		/// Reports an error.
		/// </summary>
		void ReportError(int nProjectHandle, string stError);

		/// <summary>
		/// Reports an error for an object.
		/// </summary>
		void ReportError(int nProjectHandle, string stError, Guid guid);
	}
}
