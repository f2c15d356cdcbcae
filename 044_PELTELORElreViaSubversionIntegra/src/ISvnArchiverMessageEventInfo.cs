namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Information about an archiver message event.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnArchiverMessageEventInfo
	{
		/// <summary>
		/// The message.
		/// </summary>
		string Message
		{
			// Read-only for handlers.
			get;
		}
	}
}
