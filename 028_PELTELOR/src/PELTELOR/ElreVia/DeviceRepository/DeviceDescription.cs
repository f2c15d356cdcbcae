/*
 * Holds a top-level device description parsed from XML, and owns the module descriptions that
 * share its context. The constructor sets the string table before LoadFromXml runs. The base
 * parser passes unknown top-level elements back to ReadUnhandledToplevelNode, and here that method
 * builds the device identification. Modules are registered through AddModule, which keeps module
 * IDs unique unless the data comes from the cache.
 */
using System;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.DeviceRepository
{	
	internal class DeviceDescription : DeviceDescriptionBase
	{
		
		#region Fields
		
		/// <summary>
		/// Shared by every ModuleDescription of this device, because each of them returns this
		/// collection from its own DevicesInSameContext.
		/// </summary>
		private DeviceCollection _modules = new DeviceCollection();

		#endregion
		
		#region Construction / Destruction

		internal DeviceDescription(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, PELTELOR.ElreVia.DeviceObject.IRepositorySource location)
		{	
			this._strings = stringTable;
			this.LoadFromXml(stringTable, fileTable, reader, location, this);
		}
		
		#endregion

		#region Internals

		/// <summary>
		/// When bReadCache is false, a module with a ModuleIdentification is compared against every
		/// stored module and rejected with an exception if its ModuleId is already present. Cached
		/// data is added without this check.
		/// </summary>
		internal void AddModule(ModuleDescription module, bool bReadCache)
		{
			if (!bReadCache && module.DeviceIdentification is ModuleIdentification)
			{
				string stModuleID = (module.DeviceIdentification as ModuleIdentification).ModuleId;
				foreach (ModuleDescription actModule in this._modules)
				{
					if ( actModule.DeviceIdentification is ModuleIdentification)
					{
						ModuleIdentification actModuleIdentification = actModule.DeviceIdentification as ModuleIdentification ;
						if ( actModuleIdentification.ModuleId == stModuleID)
						{
							throw new System.Exception(string.Format("ModuleID not unique '{0}'",actModuleIdentification.ModuleId));
						}
					}
				}
			}
			this._modules.Add(module);
		}

		#endregion
		
		#region Overidden DeviceDescription members

		internal override DeviceCollection DevicesInSameContext		{ get { return this._modules; }	}
		
		protected override void ReadUnhandledToplevelNode(XmlReader reader)
		{
			if (reader.Name == "DeviceIdentification")
			{
				SetIdentification(new DeviceIdentification(reader));
			}
			else
			{
				reader.Skip();
			}
		}
		
		#endregion
	}
}
