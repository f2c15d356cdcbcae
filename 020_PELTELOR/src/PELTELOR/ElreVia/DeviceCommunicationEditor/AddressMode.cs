namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>The texts of address modes, compared with a node's address text.</summary>
	internal static class AddressMode
	{
		public const string UNRESOLVED_ADDRESS = "<unresolved>";
	}
}
