/*
 * Represents a package entry that carries a device description file and installs it into, or
 * removes it from, the device repository. The device identification is read from that file on
 * first use and cached in _deviceId. It then feeds the data id, the target-directory lookup and
 * the removal. Checksums hash a directory laid out as location, type, escaped id and escaped
 * version. For the source, the file is first imported into a temporary repository source; for the
 * target, the system repository or else the first source is used. Overwrite repeats create, and
 * neither create nor delete asks for a restart.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Resources;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class DeviceDescriptionItem
		: AbstractFileBasedItem, IDeviceDescriptionItem
	{
		/// <summary>
		/// Cached device identification, filled on the first read of DeviceId from the file at
		/// Path, or set directly through the setter.
		/// </summary>
		private IDeviceIdentification _deviceId;

		internal DeviceDescriptionItem(XmlElement element, Package package)
			: base(element, package)
		{
		}

		public DeviceDescriptionItem()
		{
		}

		protected override void CheckAllowedElements(XmlElement element)
		{
			// Only Path and Annotation child elements are accepted, and no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Path", "Annotation" });
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.DeviceDescription; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Device description"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("DeviceDescriptionItem"); }
		}

		public override string GetKindText()
		{
			return Properties.Resources.DeviceDescriptionItem;
		}


		/// <summary>
		/// Rebuilds the property list so each property is wrapped with a DeviceDescriptionEditor as
		/// its UI editor; only Path receives a description text, the others get an empty one.
		/// </summary>
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection tmpCol = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			foreach (PropertyDescriptor prop in col)
			{
				String stDescription = String.Empty;
				if (prop.Name == "Path" && this != null)
				{
					stDescription = PropertyGridStrings.PropertyGridDeviceDescriptionItemDescriptionAttributePath;
				}
				tmpCol.Add(new CustomPropertyDescriptor(prop, stDescription, new DeviceDescriptionEditor()));
			}

			return tmpCol;
		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_DeviceDescription.htm";
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			return string.Format("Type={0}; Id={1}; Version={2}",
								 DeviceId.Type.ToString(CultureInfo.InvariantCulture),
								 DeviceId.Id,
								 DeviceId.Version);
		}

		/// <summary>
		/// Imports the device file into a temporary repository source so the hash covers the same
		/// directory layout a real import produces; the using block disposes that source after
		/// hashing. The id returned by this import, not the cached DeviceId, locates the directory.
		/// </summary>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			using (TemporaryDeviceRepositorySource tempReposSource = new TemporaryDeviceRepositorySource())
			{
				IDeviceIdentification deviceId = APEnvironment.DeviceRepository.ImportDevice(Path.ExtractedLocalPath, tempReposSource);
				return Common.CalculateDirectoryChecksum(GetDirectory(tempReposSource, deviceId));
			}
		}

		/// <summary>
		/// Hashes the installed copy of the device; when no system repository is found among the
		/// sources, the first repository source is taken instead.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			IRepositorySource mainRepos = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			string stDirectory = null;
			if (mainRepos != null)
			{
				stDirectory = GetDirectory(mainRepos, DeviceId);
			}
			else
			{
				stDirectory = GetDirectory(APEnvironment.DeviceRepository.Sources[0], DeviceId);
			}
			return Common.CalculateDirectoryChecksum(stDirectory);
		}

		/// <summary>
		/// Contexts implementing IPackageInstallationContext7 import with the extra false argument
		/// and queue the device repository cache for a rebuild; other contexts use the two-argument
		/// import.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context is IPackageInstallationContext7)
			{
				APEnvironment.DeviceRepository.ImportDevice(Path.ExtractedLocalPath, null, false);
				((IPackageInstallationContext7)context).AddCacheForRebuild(KindOfCaches.DeviceRepository);
			}
			else
			{
				APEnvironment.DeviceRepository.ImportDevice(Path.ExtractedLocalPath, null);
			}
			bNeedRestart = false;
		}

		/// <summary>
		/// Delegates to CreateTarget, so overwrite and first install take the same import path.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);	
		}

		/// <summary>
		/// Mirrors CreateTarget: with IPackageInstallationContext7 the removal passes false and
		/// queues a device repository cache rebuild.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context is IPackageInstallationContext7)
			{
				APEnvironment.DeviceRepository.RemoveDevice(DeviceId, null, false);
				((IPackageInstallationContext7)context).AddCacheForRebuild(KindOfCaches.DeviceRepository);
			}
			else
			{
				APEnvironment.DeviceRepository.RemoveDevice(DeviceId, null);
			}
			bNeedRestart = false;
		}

		/// <summary>
		/// Loaded lazily from the device file at Path on first read, so that file must be readable
		/// then; the assert flags a load that produced no identification.
		/// </summary>
		internal IDeviceIdentification DeviceId
		{
			get
			{
				if (_deviceId == null)
				{
					_deviceId = APEnvironment.DeviceRepository.LoadDevice(Path.ExtractedLocalPath).DeviceIdentification;
				}
				Debug.Assert(_deviceId != null);
				return _deviceId;
			}
		   set
			{
				_deviceId = value;
			}
		}

		private static String GetDirectory(IRepositorySource source, IDeviceIdentification deviceId)
		{
			if (source == null) 
			{
				return null;
			}

			if (deviceId == null) 
			{
				return null;
			}

			string stDestination = new Uri(source.LocationUrl).LocalPath;
			string stId = EscapeString(deviceId.Id);
			string stVersion = EscapeString(deviceId.Version);

			return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(stDestination, deviceId.Type.ToString()), stId), stVersion);
		}

		/// <summary>
		/// Keeps ASCII letters, digits, underscore, hyphen, dot and space; any other char is
		/// written as its UTF-8 bytes in uppercase %XX form, e.g. '/' becomes %2F and 'ä' becomes
		/// %C3%A4. A null input returns null.
		/// </summary>
		private static string EscapeString(string st)
		{
			if (st == null) 
			{
				return null;
			}

			// One-char buffer reused for each character that needs escaping.
			char[] uncharc = new char[1];
			// Capacity is doubled up front because escaped characters expand to three or more
			// output characters.
			StringBuilder stb = new StringBuilder(st.Length * 2);
			foreach (char c in st)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "_-. ".IndexOf(c) >= 0)
				{
					stb.Append(c);
				}
				else
				{
					uncharc[0] = c;
					byte[] buff = Encoding.UTF8.GetBytes(uncharc); // follow the http specification to transform unicode chars
					for (int i = 0; i < buff.Length; i++)
					{
						stb.AppendFormat("%{0:X2}", buff[i]);
					}
				}
			}
			return stb.ToString();
		}

		public override Boolean RequiresElevation(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}

		protected override Boolean NeedOptionProtection(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}
	}
}
