namespace Protocols.Verifiers
{
	/// <summary>
	/// A port that a device listens on: the protocol, the port number and the position of its
	/// parameter, where a conflict is reported.
	/// </summary>
	public class ListenDescription
	{
		public string Protocol { get; set; }

		public int Port { get; set; }

		public long PositionId { get; set; }
	}
}
