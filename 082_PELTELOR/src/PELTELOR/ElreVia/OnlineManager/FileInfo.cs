namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// What the device tells about a file in a transfer: its name, size and CRC, and the session
	/// of the transfer.
	/// </summary>
	internal class FileInfo
	{
		internal string Name { get; set; }

		internal uint Size { get; set; }

		internal uint CRCCheckSum { get; set; }

		internal uint SessionID { get; set; }
	}
}
