using PELTELOR.ElreVia.Core.Documents;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Event data for confirming a local project overwrite.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnProjectAlreadyExistsEventArgs : HandledCancelEventArgs
	{
		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="bCancel"><see cref="System.ComponentModel.CancelEventArgs.Cancel"/></param>
		public SvnProjectAlreadyExistsEventArgs(bool bCancel) : base(bCancel, false)
		{
		}
	}
}
