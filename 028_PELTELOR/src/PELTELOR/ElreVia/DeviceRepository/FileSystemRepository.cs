using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A repository source in a folder of the file system. Each device has a folder
	/// &lt;source&gt;\&lt;type&gt;\&lt;escaped id&gt;\&lt;escaped version&gt;\ that holds its description as
	/// device.xml beside the files the description names; vendor descriptions are
	/// &lt;source&gt;\Additional\Vendors\&lt;id&gt;\vendor.xml; the device cache is devicecache.xml in the
	/// source's folder.
	/// </summary>
	internal static class FileSystemRepository
	{
		internal const string DEVICE_FILE = "device.xml";
		internal const string VENDOR_FILE = "vendor.xml";

		/// <summary>
		/// The name of the key container that holds the key which signed device descriptions are
		/// checked with.
		/// </summary>
		internal const string SIGNATURE = "ElreViaDeviceDescriptionSignature";

		/// <summary>
		/// The key of encrypted device descriptions. It is not part of this build, so an encrypted
		/// description cannot be read.
		/// </summary>
		internal static byte[] DEVICEKEY
		{
			get { throw new NotSupportedException("Encrypted device descriptions cannot be read: their key is not part of this installation."); }
		}

		internal static void Decrypt(XmlDocument doc, SymmetricAlgorithm key)
		{
			throw new NotSupportedException("Encrypted device descriptions cannot be read: their key is not part of this installation.");
		}

		/// <summary>
		/// Checks the XML signature of the document with the key.
		/// </summary>
		internal static bool VerifyXml(XmlDocument doc, RSA key)
		{
			XmlNodeList signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
			if (signatures.Count != 1)
				return false;
			SignedXml signedXml = new SignedXml(doc);
			signedXml.LoadXml((XmlElement)signatures[0]);
			return signedXml.CheckSignature(key);
		}

		/// <summary>
		/// Checks the X.509 signature of the document (with the certificate it carries, or the given
		/// one); throws when it is missing or does not match.
		/// </summary>
		internal static void VerifyX509SignedXml(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string stContent)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.PreserveWhitespace = true;
			doc.LoadXml(stContent);
			XmlNodeList signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
			if (signatures.Count != 1)
				throw new CryptographicException("Verification failed: Document is not signed");
			SignedXml signedXml = new SignedXml(doc);
			signedXml.LoadXml((XmlElement)signatures[0]);
			bool bValid = certificate != null ? signedXml.CheckSignature(certificate, true) : signedXml.CheckSignature();
			if (!bValid)
				throw new CryptographicException("Verification failed: Document is not valid");
		}

		/// <summary>
		/// The callers build paths for Windows: a backslash separates folders on this machine too.
		/// </summary>
		private static string LocalPath(string stPath)
		{
			return stPath.Replace('\\', Path.DirectorySeparatorChar);
		}

		internal static FileStream OpenRead(string stFile)
		{
			return new FileStream(LocalPath(stFile), FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		/// <summary>
		/// Creates or overwrites the file, and its folder if it has none.
		/// </summary>
		internal static FileStream OpenWrite(string stFile)
		{
			string stPath = LocalPath(stFile);
			CreateDirectoryIfNotExisting(Path.GetDirectoryName(stPath));
			return new FileStream(stPath, FileMode.Create, FileAccess.Write, FileShare.None);
		}

		internal static void CreateDirectoryIfNotExisting(string stDirectory)
		{
			if (!string.IsNullOrEmpty(stDirectory) && !Directory.Exists(LocalPath(stDirectory)))
				Directory.CreateDirectory(LocalPath(stDirectory));
		}

		/// <summary>
		/// Letters, digits, '_', '-', '.' and ' ' stay; any other character becomes %XX for each
		/// byte of its UTF-8 form.
		/// </summary>
		internal static string EscapeString(string stName)
		{
			StringBuilder sb = new StringBuilder(stName.Length * 2);
			foreach (char ch in stName)
			{
				if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9' || "_-. ".IndexOf(ch) >= 0)
					sb.Append(ch);
				else
				{
					foreach (byte b in Encoding.UTF8.GetBytes(new char[] { ch }))
						sb.AppendFormat("%{0:X2}", b);
				}
			}
			return sb.ToString();
		}

		internal static string GetRootPath(IRepositorySource source)
		{
			return new Uri(source.LocationUrl).LocalPath;
		}

		/// <summary>
		/// The folder of the device in the source.
		/// </summary>
		internal static string GetDeviceDirectory(IRepositorySource source, IDeviceIdentification device)
		{
			return Path.Combine(GetRootPath(source), device.Type.ToString(), EscapeString(device.Id), EscapeString(device.Version));
		}

		/// <summary>
		/// The description file of the device in the source.
		/// </summary>
		internal static string GetPath(IRepositorySource source, IDeviceIdentification device)
		{
			return Path.Combine(GetDeviceDirectory(source, device), DEVICE_FILE);
		}

		internal static string GetFilePath(IRepositorySource source, IDeviceIdentification device, string stFileName)
		{
			return Path.Combine(GetDeviceDirectory(source, device), stFileName);
		}

		/// <summary>
		/// A file of the device's folder, or null when it is not there.
		/// </summary>
		internal static Stream OpenLocalFile(IRepositorySource source, IDeviceIdentification device, string stFileName)
		{
			string stPath = GetFilePath(source, device, stFileName);
			return File.Exists(stPath) ? OpenRead(stPath) : null;
		}

		/// <summary>
		/// Stores the description (the stream) as device.xml in the device's folder, with the files
		/// that its file tables name, copied from the folder stDirectory (empty: the current one; an
		/// update overwrites them).
		/// </summary>
		internal static DeviceDescription ImportDevice(Stream stream, IRepositorySource source, DeviceDescription loadedDescr, string stDirectory, bool bReImport, Guid converterFactoryGuid)
		{
			string stDeviceDirectory = GetDeviceDirectory(source, loadedDescr.DeviceIdentification);
			CreateDirectoryIfNotExisting(stDeviceDirectory);

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.PreserveWhitespace = true;
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.XmlResolver = null;
			settings.DtdProcessing = DtdProcessing.Parse;
			using (XmlReader reader = XmlReader.Create(stream, settings))
				doc.Load(reader);

			foreach (XmlElement localFile in doc.GetElementsByTagName("LocalFile"))
			{
				string stFileName = localFile.InnerText.Trim();
				if (stFileName.Length == 0)
					continue;
				string stSource = Path.Combine(stDirectory ?? string.Empty, stFileName);
				string stTarget = Path.Combine(stDeviceDirectory, stFileName);
				if (File.Exists(stSource) && !string.Equals(Path.GetFullPath(stSource), Path.GetFullPath(stTarget), StringComparison.Ordinal))
				{
					CreateDirectoryIfNotExisting(Path.GetDirectoryName(stTarget));
					File.Copy(stSource, stTarget, true);
				}
			}

			string stDeviceFile = Path.Combine(stDeviceDirectory, DEVICE_FILE);
			doc.Save(stDeviceFile);
			return DeviceDescriptionFile.LoadDeviceDescription(stDeviceFile, source);
		}

		/// <summary>
		/// Deletes the device's folder, and the folders above it up to the source's that it leaves
		/// empty.
		/// </summary>
		internal static void RemoveDevice(IRepositorySource source, IDeviceIdentification device)
		{
			string stDirectory = GetDeviceDirectory(source, device);
			if (!Directory.Exists(stDirectory))
				throw new ArgumentException(string.Format("The device '{0}' version {1} (type {2}) is not installed in '{3}'", device.Id, device.Version, device.Type, source.RepositoryName));
			Directory.Delete(stDirectory, true);
			string stRoot = Path.GetFullPath(GetRootPath(source)).TrimEnd(Path.DirectorySeparatorChar);
			for (string stParent = Path.GetDirectoryName(stDirectory); stParent != null && Path.GetFullPath(stParent).TrimEnd(Path.DirectorySeparatorChar) != stRoot; stParent = Path.GetDirectoryName(stParent))
			{
				if (Directory.GetFileSystemEntries(stParent).Length > 0)
					break;
				Directory.Delete(stParent);
			}
		}

		internal static XmlReader GetXmlDeviceDescription(IRepositorySource source, IDeviceIdentification device)
		{
			string stPath = GetPath(source, device);
			return File.Exists(stPath) ? DeviceDescriptionFile.GetXmlDeviceDescription(stPath) : null;
		}

		/// <summary>
		/// Reads every device.xml of the source's device folders; one that cannot be read is left out.
		/// </summary>
		internal static DeviceCollection GetAllDevices(IRepositorySource source, IProgressCallback progress)
		{
			DeviceCollection devices = new DeviceCollection();
			string stRoot = GetRootPath(source);
			if (!Directory.Exists(stRoot))
				return devices;
			foreach (string stFile in Directory.GetFiles(stRoot, DEVICE_FILE, SearchOption.AllDirectories))
			{
				try
				{
					if (progress != null)
						progress.TaskProgress(stFile);
					devices.Add(DeviceDescriptionFile.LoadDeviceDescription(stFile, source));
				}
				catch
				{
				}
			}
			return devices;
		}

		/// <summary>
		/// The devices of the source's cache file, or null without one. The time the file was
		/// written is kept with the source, so that a cache that another program rewrites later is
		/// noticed.
		/// </summary>
		internal static DeviceCollection GetAllDevicesFromCache(IRepositorySource source)
		{
			string stCacheFile = DeviceRepository.GetDeviceCachePath(source);
			if (string.IsNullOrEmpty(stCacheFile) || !File.Exists(stCacheFile))
				return null;
			DeviceCollection devices = new DeviceCollection();
			try
			{
				using (FileStream stream = OpenRead(stCacheFile))
				using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null, IgnoreWhitespace = true }))
				{
					while (reader.ReadToFollowing("Devices"))
					{
						using (XmlReader device = reader.ReadSubtree())
						{
							device.Read();
							devices.Add(DeviceDescriptionFile.ReadDeviceDescription(device, source, true));
						}
					}
				}
			}
			catch
			{
				return null;
			}
			if (source is RepositorySource)
				(source as RepositorySource).LastCacheWrite = File.GetLastWriteTime(stCacheFile);
			return devices;
		}

		internal static string GetVendorPath(IRepositorySource source, int nVendorId)
		{
			return Path.Combine(GetRootPath(source), "Additional", "Vendors", nVendorId.ToString(System.Globalization.CultureInfo.InvariantCulture), VENDOR_FILE);
		}

		internal static void ImportVendorDescription(Stream stream, IRepositorySource source, VendorDescription vendor, string stSourcePath)
		{
			using (FileStream target = OpenWrite(GetVendorPath(source, vendor.VendorId)))
				stream.CopyTo(target);
		}

		internal static void RemoveVendorDescription(IRepositorySource source, int nVendorId)
		{
			string stDirectory = Path.GetDirectoryName(GetVendorPath(source, nVendorId));
			if (Directory.Exists(stDirectory))
				Directory.Delete(stDirectory, true);
		}

		internal static IVendorDescription GetVendorDescription(IRepositorySource source, int nVendorId)
		{
			string stPath = GetVendorPath(source, nVendorId);
			if (!File.Exists(stPath))
				return null;
			using (FileStream stream = OpenRead(stPath))
				return VendorDescriptionFile.LoadVendorDescription(stream);
		}

		internal static LList<IVendorDescription> GetAllVendorDescriptions(IRepositorySource source)
		{
			LList<IVendorDescription> vendors = new LList<IVendorDescription>();
			string stVendors = Path.Combine(GetRootPath(source), "Additional", "Vendors");
			if (!Directory.Exists(stVendors))
				return vendors;
			foreach (string stDirectory in Directory.GetDirectories(stVendors))
			{
				string stPath = Path.Combine(stDirectory, VENDOR_FILE);
				if (!File.Exists(stPath))
					continue;
				try
				{
					using (FileStream stream = OpenRead(stPath))
						vendors.Add(VendorDescriptionFile.LoadVendorDescription(stream));
				}
				catch
				{
				}
			}
			return vendors;
		}
	}
}
