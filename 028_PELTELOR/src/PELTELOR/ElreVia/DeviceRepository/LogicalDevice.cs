/*
 * Parses one <LogicalDevice> element from a forward-only XmlReader positioned on its start tag and
 * leaves the reader on the node after the element. Every matching reference is collected in
 * document order: a device reference in element or attribute form becomes a DeviceIdentification,
 * and a <ModuleId> becomes a ModuleIdentification with device type 0 and empty id and version.
 * Unknown elements are skipped at both levels. LogicalDeviceList is a plain ordered collection of
 * the parsed devices.
 */
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A logical device of a device description: the devices that match it, each
	/// &lt;MatchingLogicalDevice&gt; holding a &lt;DeviceIdentification&gt; or a &lt;ModuleId&gt;.
	/// </summary>
	internal class LogicalDevice
	{
		private LList<IDeviceIdentification> _matchingDevices = new LList<IDeviceIdentification>();

		internal LogicalDevice(XmlReader reader)
		{
			// An empty <LogicalDevice/> has no content; only the final Read moves past it.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// Stops at the closing tag of the logical device; None guards against the end of
				// input.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					// An empty <MatchingLogicalDevice/> falls to the else branch and is skipped.
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "MatchingLogicalDevice" && !reader.IsEmptyElement)
					{
						reader.Read();
						while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
						{
							// ReadIdentification, ReadElementString and Skip each move past the
							// current node, so the inner loop always advances.
							if (reader.NodeType == XmlNodeType.Element && reader.Name == "DeviceIdentification")
								_matchingDevices.Add(ReadIdentification(reader));
							else if (reader.NodeType == XmlNodeType.Element && reader.Name == "ModuleId")
								_matchingDevices.Add(new ModuleIdentification(new DeviceIdentification(0, string.Empty, string.Empty), reader.ReadElementString().Trim()));
							else
								reader.Skip();
						}
						// Moves past </MatchingLogicalDevice>.
						reader.Read();
					}
					else
					{
						reader.Skip();
					}
				}
			}
			// Moves past </LogicalDevice> or the empty element, so the caller sees the next node.
			reader.Read();
		}

		/// <summary>
		/// A device reference as child elements Type, Id and Version, or as the attributes
		/// deviceType, deviceId and version.
		/// </summary>
		private static IDeviceIdentification ReadIdentification(XmlReader reader)
		{
			// The attribute form is recognised by deviceType alone; a missing deviceId or version
			// becomes an empty string, and int.Parse throws on a type that is not a number.
			string stType = reader.GetAttribute("deviceType");
			if (stType == null)
				return new DeviceIdentification(reader);
			DeviceIdentification id = new DeviceIdentification(int.Parse(stType), reader.GetAttribute("deviceId") ?? string.Empty, reader.GetAttribute("version") ?? string.Empty);
			// Skip moves past the whole element, including any content.
			reader.Skip();
			return id;
		}

		internal LList<IDeviceIdentification> MatchingDevices
		{
			get { return _matchingDevices; }
		}
	}

	internal class LogicalDeviceList : IEnumerable
	{
		private LList<LogicalDevice> _devices = new LList<LogicalDevice>();

		internal void Add(LogicalDevice device)
		{
			_devices.Add(device);
		}

		internal int Count
		{
			get { return _devices.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return _devices.GetEnumerator();
		}
	}
}
