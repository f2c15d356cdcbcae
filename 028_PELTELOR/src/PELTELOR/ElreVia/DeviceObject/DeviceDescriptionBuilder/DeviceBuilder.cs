/*
 * Fills the context's single Device node with the catalogue flag, the identification and the
 * device info, and adds attributes for parameter ordering and an online-help link.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class DeviceBuilder : DeviceBuilderBase, IBuilderDevice4
	{
		public DeviceBuilder(BuilderContext context, bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo) : base(context)
		{
			// Writes into the shared Device node instead of creating one; ModuleDeviceBuilder
			// places the Modules section right after this node.
			_xmlElement = _context.Device;
			_xmlElement.AddBoolAttribute("hideInCatalogue", bHideInCatalogue);
			// Both casts require the concrete builder types, and their nodes are appended in this
			// order, identification first.
			_xmlElement.AppendChild(((DeviceIdentificationBuilder)deviceIdentification).Value);
			_xmlElement.AppendChild(((DeviceInfoBuilder)deviceInfo).Value);
		}

		#region IBuilderDevice3 Members

		public void SetShowParamsInDevDescOrder(bool bEnable)
		{
			_xmlElement.AddBoolAttribute("showParamsInDevDescOrder", bEnable);
		}

		public void SetDownloadParamsInDevDescOrder(bool bEnable)
		{
			_xmlElement.AddBoolAttribute("downloadParamsDevDescOrder", bEnable);
		}

		public void SetOnlineHelpUrl(string stUrl)
		{
			_xmlElement.AddStringAttribute("onlineHelpUrl", stUrl);
		}
		#endregion
	}
}
