/*
 * Loads a vendor description XML from a stream into a VendorDescription that holds the vendor id
 * and its families keyed by family id. VendorCache maps vendor ids to a description and the
 * repository source it came from. Parsing is strict: int.Parse throws on a non-numeric VendorId or
 * family id, and a missing VendorId throws an XmlException. Two descriptions count as equal when
 * their vendor ids match.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A vendor description: the vendor id and the device families, read from
	/// &lt;VendorDescription&gt;&lt;VendorId&gt;42&lt;/VendorId&gt;&lt;Family id="12" parent="42:1"&gt;&lt;Name&gt;...&lt;/Name&gt;&lt;/Family&gt;...
	/// </summary>
	internal class VendorDescription : IVendorDescription
	{
		private int _nVendorId = -1;
		private LDictionary<int, DeviceFamily> _families = new LDictionary<int, DeviceFamily>();

		internal VendorDescription(XmlElement root)
		{
			// Only direct children are read, and other element names are ignored; a repeated
			// VendorId keeps the last value.
			foreach (XmlNode node in root.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
					continue;
				switch (element.Name)
				{
					case "VendorId":
						_nVendorId = int.Parse(element.InnerText.Trim());
						break;
					case "Family":
						DeviceFamily family = new DeviceFamily(element);
						// A later family with the same id replaces the earlier one.
						_families[family.Id] = family;
						break;
				}
			}
			// -1 marks that no VendorId was seen; a VendorId that parses as negative, e.g. -5,
			// fails here too.
			if (_nVendorId < 0)
				throw new XmlException("Missing element <VendorId>");
		}

		public int VendorId
		{
			get { return _nVendorId; }
		}

		public IDeviceFamily GetFamily(int nFamilyId)
		{
			DeviceFamily family;
			// An unknown id leaves family at null, which is returned.
			_families.TryGetValue(nFamilyId, out family);
			return family;
		}

		/// <summary>
		/// Equality and hash use only the vendor id, so two descriptions with the same id but
		/// different families are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			VendorDescription other = obj as VendorDescription;
			return other != null && other._nVendorId == _nVendorId;
		}

		public override int GetHashCode()
		{
			return _nVendorId;
		}
	}

	internal class DeviceFamily : IDeviceFamily
	{
		internal DeviceFamily(XmlElement element)
		{
			Id = int.Parse(element.GetAttribute("id"));
			string stParent = element.GetAttribute("parent");
			// GetAttribute gives an empty string for a missing attribute, which is stored as null;
			// a value such as "42:1" is kept as text.
			ParentFamily = stParent.Length > 0 ? stParent : null;
			XmlElement name = element["Name"];
			// A family without a <Name> element gets an empty name.
			Name = name != null ? name.InnerText.Trim() : string.Empty;
		}

		internal int Id { get; private set; }

		public string Name { get; private set; }

		public Icon SmallIcon
		{
			get { return null; }
		}

		public string ParentFamily { get; private set; }
	}

	internal static class VendorDescriptionFile
	{
		internal static VendorDescription LoadVendorDescription(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, no external DTDs or entities are fetched while loading.
			doc.XmlResolver = null;
			doc.Load(stream);
			if (doc.DocumentElement == null || doc.DocumentElement.Name != "VendorDescription")
				throw new XmlException("Invalid vendor description: Node 'VendorDescription' not found.");
			return new VendorDescription(doc.DocumentElement);
		}
	}

	/// <summary>
	/// The vendor descriptions found so far, with the source each came from.
	/// </summary>
	internal class VendorCache
	{
		private LDictionary<int, Tuple<IVendorDescription, IRepositorySource>> _vendors = new LDictionary<int, Tuple<IVendorDescription, IRepositorySource>>();

		internal void AddVendor(IVendorDescription descr, IRepositorySource source)
		{
			// Adding the same vendor id again replaces both the description and its source.
			_vendors[descr.VendorId] = Tuple.Create(descr, source);
		}

		internal IVendorDescription GetVendor(int nVendorId, out IRepositorySource source)
		{
			Tuple<IVendorDescription, IRepositorySource> entry;
			if (_vendors.TryGetValue(nVendorId, out entry))
			{
				source = entry.Item2;
				return entry.Item1;
			}
			// For an unknown id, both the out source and the result are null.
			source = null;
			return null;
		}
	}
}
