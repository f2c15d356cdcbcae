namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// The kinds of nodes of the gateway configuration tree: main networks, their sub networks
	/// and settings, each with a placeholder ("dummy") node that offers adding one.
	/// </summary>
	public enum ConfigNodeType
	{
		MainNet,
		SubNet,
		Setting,
		MainNetDummy,
		SubNetDummy,
		SettingDummy
	}
}
