/*
 * Describes one module of a device, parsed from XML with its owning DeviceDescription as master.
 * The module's identification is built from the master's identification and the ModuleId element.
 * After loading, its dependent devices are appended to the master's list, and it shares the
 * master's module collection.
 */
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceRepository
{	
	internal class ModuleDescription : DeviceDescriptionBase
	{
		private DeviceDescription _master;

		internal ModuleDescription(DeviceDescription master, PELTELOR.ElreVia.DeviceRepository.LocalizedStringTable stringTable, PELTELOR.ElreVia.DeviceRepository.LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location)
		{
			this._master = master;
			this._strings = stringTable;
			this.LoadFromXml(stringTable, fileTable, reader, location, this);

			this._master.DependentDeviceList.AddRange(this.DependentDeviceList);
		}

		internal override DeviceCollection DevicesInSameContext
		{
			get
			{
				return this._master.DevicesInSameContext;
			}
		}

		internal DeviceDescription Master
		{
			get
			{
				return this._master;
			}
		}

		#region Overrides
		
		protected override void ReadUnhandledToplevelNode(XmlReader reader)
		{
			if (reader.Name == "ModuleId")
			{
				// ReadInnerXml returns the element's content and moves the reader past the
				// element.
				SetIdentification( new ModuleIdentification(_master.DeviceIdentification, reader.ReadInnerXml()));
				
			}
			else
			{
				reader.Skip();
			}
		}

		#endregion
	}
}
