/*
 * Adds a Module node to the shared Modules section, creating that section the first time, and
 * fills it with a module id and device info.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class ModuleDeviceBuilder : DeviceBuilderBase, IBuilderModuleDevice3
	{
		public ModuleDeviceBuilder(BuilderContext context, string stModuleId, IBuilderDeviceInfo deviceInfo) : base(context)
		{
			NodeBuilder xmlModules = _context.Modules;
			// The first module creates the Modules node, places it right after Device and stores
			// it in the context; later modules reuse that node.
			if(xmlModules == null)
			{
				xmlModules = new NodeBuilder("Modules");
				_context.DeviceDescription.InsertAfter(xmlModules, _context.Device);
				_context.Modules = xmlModules;
			}
			_xmlElement = new NodeBuilder("Module");
			xmlModules.AppendChild(_xmlElement);
			
			_xmlElement.AppendChild("ModuleId", stModuleId);

			// The cast requires the concrete DeviceInfoBuilder.
			_xmlElement.AppendChild(((DeviceInfoBuilder)deviceInfo).Value);
		}

		#region IBuilderModuleDevice3 Members
		public void SetShowParamsInDevDescOrder(bool bEnable)
		{
			_xmlElement.AddBoolAttribute("showParamsInDevDescOrder", bEnable);
		}

		#endregion
	}
}
