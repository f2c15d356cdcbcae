using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Editor of a module connector of a modular slave: the module has no pages of its own (its
	/// process data are edited on the slave), so only the generic editor is hidden.
	/// </summary>
	class EthercatModuleConnectorEditor : EthercatBaseEditor
	{
	}
}
