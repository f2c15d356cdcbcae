/*
 * Identifies a device by type, id and version, optionally extended by a module id, and defines how
 * such identifications are ordered, compared and hashed. DeviceIdentification is built from values
 * or read from a DeviceIdentification XML element. ModuleIdentification copies an existing
 * identification and adds a module id. Equals and GetHashCode in both classes delegate to
 * DeviceIdentificationComparer. That class compares versions numerically when both parse as
 * System.Version and as plain strings otherwise.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public class DeviceIdentificationComparer
	{
		static public int GetHashCodeStatic(IDeviceIdentification deviceId)
		{
			Version v = DeviceIdentification.ParseVersion(deviceId.Version);
			// When the version parses, the hash uses the parsed Version, matching the numeric
			// comparison in CompareVersions. Otherwise it falls back to the raw string hash.
			int iHashCode = deviceId.Type.GetHashCode() ^ deviceId.Id.GetHashCode() ^ (v != null ? v.GetHashCode() : deviceId.Version.GetHashCode());
			if (deviceId is IModuleIdentification)
			{
				iHashCode = iHashCode ^ ((IModuleIdentification)deviceId).ModuleId.GetHashCode();
			}
			return iHashCode;
		}

		/// <summary>
		/// For example, "1.10" against "1.9" returns a positive value numerically, although a plain
		/// string comparison would put "1.10" first. If either string fails to parse, both
		/// originals are compared as strings.
		/// </summary>
		static internal int CompareVersions(string stVersion1, string stVersion2)
		{
			Version v1 = DeviceIdentification.ParseVersion(stVersion1);
			Version v2 = DeviceIdentification.ParseVersion(stVersion2);
			if (v1 != null && v2 != null)
				return v1.CompareTo(v2);
			return stVersion1.CompareTo(stVersion2);
		}

		/// <summary>
		/// Orders by Id, then Type, then Version, then ModuleId. A module identification sorts
		/// after a plain device identification with the same three values. The result is 0 only
		/// when every present part matches.
		/// </summary>
		static public int CompareStatic(IDeviceIdentification x, IDeviceIdentification y)
		{
			int r = x.Id.CompareTo(y.Id);
			if (r == 0)
			{
				r = x.Type.CompareTo(y.Type);
				if (r == 0)
				{
					r = CompareVersions(x.Version, y.Version);
					if (r == 0)
					{
						IModuleIdentification modx = x as IModuleIdentification;
						IModuleIdentification mody = y as IModuleIdentification;
						if (modx != null)
						{
							if (mody == null)
							{
								r = 1;
							}
							else
							{
								r = modx.ModuleId.CompareTo(mody.ModuleId);
							}
						}
						else if (mody != null)
						{
							r = -1;
						}
					}
				}
			}
			return r;
		}
	}

	public class DeviceIdentification :
		IDeviceIdentification
	{
		#region IDeviceIdentification Members

		public DeviceIdentification(Int32 nType, string stId, string stVersion)
		{
			_nType = nType;
			// Interning makes equal ids and versions share one string instance across the many
			// identifications loaded.
			_stId = String.Intern(stId);
			_stVersion = String.Intern(stVersion);
		}

		public DeviceIdentification(XmlNode xnDeviceIdentification)
		{
			System.Xml.XmlNodeReader readerIdentification = new XmlNodeReader(xnDeviceIdentification);
			// Moves the node reader onto the element itself, which ReadDeviceIdentification
			// requires.
			readerIdentification.Read();
			ReadDeviceIdentification(readerIdentification);
		}

		public DeviceIdentification(XmlReader reader)
		{
			ReadDeviceIdentification(reader);
		}

		/// <summary>
		/// Requires the reader to be on a non-empty DeviceIdentification start element and leaves
		/// it after the matching end tag. Children that are missing keep their defaults: type 0 and
		/// empty id and version.
		/// </summary>
		private void ReadDeviceIdentification(XmlReader reader)
		{
			Debug.Assert(reader.Name.Equals("DeviceIdentification"));
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			if (reader.IsEmptyElement)
			{
				throw new XmlException("Node 'DeviceIdentification' must not be empty");
			}
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "Type": // read NON NAMEDSPECTYPE
								// A non-numeric Type makes Int32.Parse throw, so the whole
								// identification fails to load.
								string stTypeNonNamedSpec = reader.ReadElementString().Trim();
								_nType = Int32.Parse(stTypeNonNamedSpec);
								break;
							case "Id":
								_stId = String.Intern(reader.ReadElementString().Trim());
								break;
							case "Version":
								// The version text is kept untrimmed, unlike Id, so surrounding
								// whitespace affects the string fallback in comparisons.
								_stVersion = String.Intern(reader.ReadElementString());
								break;
							default:
								ReadUnhandledNode(reader);
								break;
						}
					}
					else
					{
						// Text, whitespace and comments between child elements are skipped.
						reader.Skip();
					}
				}
			}
			// Consumes the closing DeviceIdentification tag.
			reader.Read();
		}

		public override bool Equals(object obj)
		{
			// Equality means CompareStatic returns 0, so a device and a module identification are
			// never equal, even with the same type, id and version.
			return (DeviceIdentificationComparer.CompareStatic(this, (IDeviceIdentification)obj) == 0);
		}

		public override int GetHashCode()
		{
			return DeviceIdentificationComparer.GetHashCodeStatic(this);
		}

		public int Type
		{
			get { return _nType; }
		}

		public string Id
		{
			get { return _stId; }
		}

		public string Version
		{
			get { return _stVersion; }
		}


		#endregion

		/// <summary>
		/// Lets subclasses consume extra child elements. By default the whole unknown element is
		/// skipped.
		/// </summary>
		protected virtual void ReadUnhandledNode(XmlReader reader)
		{
			reader.Skip();
		}

		/// <summary>
		/// Returns null instead of throwing, which callers use to fall back to string comparison.
		/// </summary>
		internal static Version ParseVersion(string stVersion)
		{
			Version retval;
			if (System.Version.TryParse(stVersion, out retval))
			{
				return retval;
			}
			return null;
		}

		#region Fields

		private Int32 _nType;
		private string _stId = "";
		private string _stVersion = "";

		#endregion
	}

	public class ModuleIdentification :
		DeviceIdentification, IModuleIdentification
	{
		public ModuleIdentification(IDeviceIdentification deviceId, string stModuleId)
			: base(deviceId.Type, deviceId.Id, deviceId.Version)
		{
			// The device part comes from the passed identification through the base constructor;
			// only the module id is stored here.
			_stModuleId = String.Intern(stModuleId);
		}

		public string ModuleId
		{
			get { return _stModuleId; }
		}

		public override bool Equals(object obj)
		{
			return (DeviceIdentificationComparer.CompareStatic(this, (IDeviceIdentification)obj) == 0);
		}

		public override int GetHashCode()
		{
			// The shared hash also XORs in ModuleId, because this instance implements
			// IModuleIdentification.
			return DeviceIdentificationComparer.GetHashCodeStatic(this);
		}

		#region Fields

		private string _stModuleId = "";

		#endregion
	}
}
