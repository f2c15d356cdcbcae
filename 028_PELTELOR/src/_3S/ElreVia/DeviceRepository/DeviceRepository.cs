using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Device;
using System.IO;
using System.Collections;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Linq;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.DeviceRepository
{

	#region ReimportData

	/// <summary>
	/// Internal class used for reimportoption at the start of the engine.
	/// The device description data is store per plugin and device.
	/// </summary>
	internal class ReimportData
	{
		public IDeviceDescriptionConverter3 converter;
		public IDeviceDescriptionConverterFactory factory;
		public LList<IDeviceDescription> descriptions = new LList<IDeviceDescription>();
		public LList<IDeviceDescription> descriptionsExternalConverter = new LList<IDeviceDescription>();
	}

	#endregion

	#region DeviceRepository

	[TypeGuid("{07710466-08C3-40fb-9676-E4A3AEF77B77}")]
	[SystemInterface("_3S.ElreVia.DeviceObject.IDeviceRepository")]
	public class DeviceRepository : IDeviceRepository7, IDeviceRepository6, IDeviceRepository5, IDeviceRepository4, IDeviceRepository3, IDeviceRepository2, IDeviceRepository
	{

		#region Fields

		bool _bInitInProgress = false;
		/// <summary>
		/// Cache for all device descriptions.
		/// </summary>
		DeviceCache _deviceCache;
		VendorCache _vendorCache;
		RepositorySourceList _sources;
		RepositorySource _defaultRepository;
		bool _bIsInitialized;
		WeakMulticastDelegate _ehDescriptionInstalling;
		WeakMulticastDelegate _ehDescriptionInstalled;
		WeakMulticastDelegate _ehDescriptionUpdating;
		WeakMulticastDelegate _ehDescriptionUpdated;
		WeakMulticastDelegate _ehDescriptionUninstalled;
		WeakMulticastDelegate _ehDescriptionUninstalling;
		/// <summary>
		/// The imported categorie descriptions, sorted by their type GUID.
		/// </summary>
		Dictionary<Guid, IDeviceCategory> _deviceCategoriesByGuid = new Dictionary<Guid, IDeviceCategory>();
		/// <summary>
		/// The imported categorie descriptions, sorted by their id.
		/// </summary>
		Dictionary<int, IDeviceCategory> _deviceCategoriesById = new Dictionary<int, IDeviceCategory>();
		/// <summary>
		/// All devices that need to be reimport at start of engine.
		/// </summary>
		LList<ReimportData> _liDevicesToUpdate = new LList<ReimportData>();
		Guid _converterFactoryGuid = Guid.Empty;
		#endregion

		#region Ctor

		public DeviceRepository()
		{
		}

		#endregion

		#region IDeviceRepository3 Members

		/// <summary>
		/// Creates a new DeviceIdentification instance.
		/// </summary>
		/// <param name="nType">The device type.</param>
		/// <param name="stId">The device ID.</param>
		/// <param name="stVersion">The device version.</param>
		/// <returns></returns>
		public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
		{
			return new DeviceIdentification(nType, stId, stVersion);
		}

		/// <summary>
		/// Creates a new ModuleIdentification instance.
		/// </summary>
		/// <param name="nType">The module type.</param>
		/// <param name="stId">The module ID.</param>
		/// <param name="stVersion">The module version.</param>
		/// <param name="stModuleId">The ID of the parent module.</param>
		/// <returns></returns>
		public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
		{
			return new ModuleIdentification(new DeviceIdentification(nType, stId, stVersion), stModuleId);
		}

		/// <summary>
		/// Returns the list of device repository sources.
		/// </summary>
		internal RepositorySourceList SourceList
		{
			get { return _sources; }
		}
		
		/// <summary>
		/// Returns the list of device repository sources.
		/// </summary>
		public IRepositorySourceCollection Sources
		{
			get
			{
				if (IsInitialized == false)
					Initialize();

				return _sources;
			}
		}

		/// <summary>
		/// Loads a device description without importing it.
		/// </summary>
		/// <param name="stFile">The full filename of the device description.</param>
		/// <returns>The loaded device description.</returns>
		public IDeviceDescription LoadDevice(string stFile)
		{
			FileStream stream = null;
			try
			{
				stream = FileSystemRepository.OpenRead(stFile);
				return LoadDevice(stream, LongPath.GetDirectoryName(stFile));
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Loads a device description without importing it.
		/// </summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="stSourcePath">The base path of the device description, which is needed to
		/// find dependent files.</param>
		/// <returns>The loaded device description.</returns>
		public IDeviceDescription LoadDevice(Stream stream, string stSourcePath)
		{
			if (IsInitialized == false)
				Initialize();

			if (stSourcePath == null)
				stSourcePath = "";

			return DeviceDescriptionFile.LoadDeviceDescription(stream, null);
		}

		/// <summary>
		/// Imports a device description using a file.
		/// </summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		public IDeviceIdentification ImportDevice(string stFileName, IRepositorySource src, Guid converterFactoryGuid, bool bSaveDeviceCache)
		{
			IDeviceIdentification devid = null;

			IDeviceDescriptionConverterFactory curfactory = null;
			foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
			{
				Guid curguid = ((TypeGuidAttribute)factory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
				if (converterFactoryGuid == curguid)
					curfactory = factory;
			}

			if (curfactory != null)
			{
				try
				{
					IDeviceDescriptionConverter curConverter = curfactory.Create();
					IDeviceDescriptionConverter2 curIDeviceDescriptionConverter2 = curConverter as IDeviceDescriptionConverter2;

					LList<String> liFileNames = new LList<String>();
					liFileNames.Add(stFileName);

					// The converter is swapped whenever the file kind changes: files ending in
					// "devdesc.xml" go to the native converter, every other file to one created by
					// the selected factory. Before a swap, CleanUp runs on the outgoing converter
					// only if it already imported a file, so a converter that was never used is
					// dropped without cleanup.
					bool fileAlreadyLoaded = false; // because of cleanup in converters it's safer not to use 2x in a row
					// The queue starts with the requested file and grows with every additional
					// file a converted description names. Files are taken from the front, so they
					// are imported in the order they were found.
					while (liFileNames.Count > 0)
					{
						stFileName = liFileNames[0];
						liFileNames.RemoveAt(0);

						FileStream stream = null;
						try
						{
							stream = FileSystemRepository.OpenRead(stFileName);

							if (stFileName.ToLowerInvariant().EndsWith("devdesc.xml"))
							{
								if (!(curConverter is NativeDeviceDescriptionConverter))
								{
									if (fileAlreadyLoaded && curIDeviceDescriptionConverter2 != null)
									{
										curIDeviceDescriptionConverter2.CleanUp();
										fileAlreadyLoaded = false;
									}
									curConverter = new NativeDeviceDescriptionConverter();
									curIDeviceDescriptionConverter2 = curConverter as IDeviceDescriptionConverter2;
								}
							}
							else if (curConverter is NativeDeviceDescriptionConverter)
							{
								if (fileAlreadyLoaded && curIDeviceDescriptionConverter2 != null)
								{
									curIDeviceDescriptionConverter2.CleanUp();
									fileAlreadyLoaded = false;
								}
								curConverter = curfactory.Create();
								curIDeviceDescriptionConverter2 = curConverter as IDeviceDescriptionConverter2;
							}

							if (curConverter.Import(stream, stFileName))
							{
								for (int i = 0; i < curConverter.DeviceDescriptionCount; ++i)
								{
									ChunkedMemoryStream devicestream = new ChunkedMemoryStream();
									curConverter.GetDeviceDescription(i, devicestream);

									if (devicestream.Length == 0)
										continue;

									// convert to ChunkedMemoryStream without disturbing the length & position of
									// the ChunkedMemroyStrem on GetDeviceDescription
									ChunkedMemoryStream importStream = new ChunkedMemoryStream(devicestream.ToArray(), 0, (int)devicestream.Position);

									if (importStream.Length == 0)
										continue;

									// Set the converterfactoryGuid temporarily to the value for the plugin 
									APEnvironment.DeviceRepository.ConverterFactoryGuid = ((TypeGuidAttribute)curfactory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
									// Each converted description is imported through the
									// repository's stream overload with bReImport false. Only the
									// last successful import's identification is kept in devid and
									// returned.
									devid = APEnvironment.DeviceRepository.ImportDevice(importStream, src, stFileName, false, converterFactoryGuid, bSaveDeviceCache);

									// Additional files are resolved against the directory of the
									// file that named them. A key of Guid.Empty means the native
									// converter factory. A factory other than the one currently in
									// ConverterFactoryGuid becomes the current factory and
									// converter for the following files.
									foreach (KeyValuePair<string, Guid> additionalFile in DeviceDescriptionFile.AdditionalFiles)
									{
										liFileNames.Add(LongPath.Combine(LongPath.GetDirectoryName(stFileName), additionalFile.Key));
										Guid plugin = additionalFile.Value;
										if (plugin == Guid.Empty)
											plugin = ((TypeGuidAttribute)typeof(NativeDeviceDescriptionConverterFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
										foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
										{
											Guid curguid = ((TypeGuidAttribute)factory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
											if (curguid != APEnvironment.DeviceRepository.ConverterFactoryGuid)
											{
												if (plugin == curguid)
												{
													curfactory = factory;
													curConverter = curfactory.Create();
													curIDeviceDescriptionConverter2 = curConverter as IDeviceDescriptionConverter2;
												}
											}
										}
									}
									devicestream.Close();
								}
							}
						}
						catch
						{
							// this code block was outside the loop before adding support for 
							// additional files, I don't want to change the behaviour now.
							devid = null;
							// Any failure on one file ends the whole queue and makes the call
							// return null, even when earlier files were already imported.
							break;
						}
						finally
						{
							if (stream != null)
								stream.Close();
						}
						// This is set after a file has gone through a converter, so the next swap
						// knows CleanUp is needed.
						fileAlreadyLoaded = true;
					}
				
					// The last converter in use is cleaned up once after the queue is empty.
					if (curIDeviceDescriptionConverter2 != null)
						curIDeviceDescriptionConverter2.CleanUp();
				}
				catch
				{
					devid = null;
				}
			}

			return devid;
		}

		/// <summary>
		/// Imports a device description using a file.
		/// </summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src)
		{
			return ImportDevice(stFile, src, true);
		}

		/// <summary>
		/// Imports a device description using a file.
		/// </summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <param name="bSaveDeviceCache">whether the DeviceCache is to be saved after the method. 
		/// must normally be set to true, but only false if the DeviceCache is updated at the end of a longer operation anyway.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src, bool bSaveDeviceCache)
		{
			FileStream stream = null;
			try
			{
				stream = FileSystemRepository.OpenRead(stFile);
				return ImportDevice(stream, src, LongPath.GetDirectoryName(stFile), false);
			}
			finally
			{
				if (stream != null)
					stream.Close();
				if (bSaveDeviceCache)
					SaveDeviceCache();
			}
		}


		/// <summary>
		/// Imports a device description using a file.
		/// </summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		public IDeviceIdentification ImportDeviceNoSaveDeviceCache(string stFile, IRepositorySource src)
		{
			FileStream stream = null;
			try
			{
				stream = FileSystemRepository.OpenRead(stFile);
				return ImportDevice(stream, src, LongPath.GetDirectoryName(stFile), true, _converterFactoryGuid, false);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		///<summary>
		///Imports a device description.
		///</summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath)
		{
			return ImportDevice(stream, src, stSourcePath, false, _converterFactoryGuid, true);
		}

		///<summary>
		///Imports a device description.
		///</summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <param name="bSaveDeviceCache">whether the DeviceCache is to be saved after the method. 
		/// must normally be set to true, but only false if the DeviceCache is updated at the end of a longer operation anyway.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bSaveDeviceCache)
		{
			return ImportDevice(stream, src, stSourcePath, false, _converterFactoryGuid, bSaveDeviceCache);
		}

		///<summary>
		///Imports a device description.
		///</summary>
		/// <param name="stream">A stream for the device description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <param name="bReImport">Specifies wether this is a reimport.</param>
		/// <returns>The device identification, if the device could be imported, otherwise null.</returns>
		internal IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bReImport, Guid converterFactoryGuid, bool bSaveDeviceCache)
		{
			// An OEM hook may veto the import by returning false. The stream position is restored
			// afterwards, so the hook can read the stream freely. Exceptions thrown by the hook
			// are swallowed, and the import then goes on.
			if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "ImportDevice"))
			{
				ImportDeviceDelegate del = APEnvironment.Engine.OEMCustomization.GetValue("DeviceRepository", "ImportDevice") as ImportDeviceDelegate;
				if (del != null)
				{
					long _position = stream.Position;
					try
					{
						if (!del(stream, src, stSourcePath))
							return null;
					}
					catch { }
					finally
					{
						stream.Position = _position;
					}
				}
			}

			if (IsInitialized == false)
				Initialize();

			if (src == null)
				src = _defaultRepository;

			if (stSourcePath == null)
				stSourcePath = "";

			// The stream is read three times: once as an XmlDocument, once to load the
			// description, and once more by the file system import. It is rewound to this position
			// between the reads, so the stream must be seekable.
			long startPos = stream.Position;

			DeviceDescription descr = null;

			// The current directory is switched to the source directory while loading, so that
			// relative references inside the description resolve. The finally block restores it.
			// An empty curDir marks that no change was made and nothing needs to be restored.
			String curDir = System.IO.Directory.GetCurrentDirectory();
			try
			{
				if (stSourcePath != null && stSourcePath != string.Empty)
				{
					string directory = stSourcePath;
					if (LongPathFile.Exists(directory))
						directory = LongPath.GetDirectoryName(stSourcePath);

					if (directory != curDir)
						System.IO.Directory.SetCurrentDirectory(directory);
					else
						curDir = string.Empty;
				}

				XmlReaderSettings settings = new XmlReaderSettings();
				// A null resolver stops external entities and DTDs from being fetched, while
				// DtdProcessing.Parse still accepts documents that declare a DTD.
				settings.XmlResolver = null;
				settings.DtdProcessing = DtdProcessing.Parse;
				XmlReader reader = XmlReader.Create(stream, settings);
				XmlDocument doc = new XmlDocument();
				doc.Load(reader);

				stream.Seek(startPos, SeekOrigin.Begin);
				DeviceDescription loadedDescr = DeviceDescriptionFile.LoadDeviceDescription(stream, null);
				stream.Seek(startPos, SeekOrigin.Begin);

				// use the uri class for url
				Uri url = new Uri(src.LocationUrl);

				// Dispatch by url scheme
				switch (url.Scheme)
				{
					case "file":
						{
							string stDirectory = stSourcePath;
							if (LongPathFile.Exists(stDirectory))
								stDirectory = LongPath.GetDirectoryName(stSourcePath);

							// The description counts as an update when the directory for its
							// identification already exists in the source. This decides which pair
							// of events is raised.
							bool bReplaceExistingDevice = LongPathDirectory.Exists(LongPath.GetDirectoryName(
								FileSystemRepository.GetPath(src, loadedDescr.DeviceIdentification)));

							// Raise events
							try
							{
								if (bReplaceExistingDevice)
									OnDescriptionUpdating(src, loadedDescr.DeviceIdentification);
								else
									OnDescriptionInstalling(src, loadedDescr.DeviceIdentification);
							}
							catch
							{
								// A handler of the Installing or Updating event cancels the import
								// by setting an exception on the args. The import then returns
								// null without touching the repository.
								return null;
							}

							descr = FileSystemRepository.ImportDevice(stream, src, loadedDescr, stDirectory, bReImport, converterFactoryGuid);

							if (descr != null)
							{
								_deviceCache.AddDevice(descr, src);
							}

							// Raise events
							if (bReplaceExistingDevice)
								OnDescriptionUpdated(src, loadedDescr.DeviceIdentification);
							else
								OnDescriptionInstalled(src, loadedDescr.DeviceIdentification);

							break;
						}
					default:
						throw new Exception(string.Format("Unknown repository type '{0}'", url.Scheme));
				}
			}
			finally
			{
				if (!string.IsNullOrEmpty(curDir))
					System.IO.Directory.SetCurrentDirectory(curDir);
			}

			// The cache is saved before the runtime check and before returning.
			if (bSaveDeviceCache)
				SaveDeviceCache();

			// descr is null when the file system import returned null.
			if (descr == null)
				return null;

			CheckRuntimeIdentification(descr);

			return descr.DeviceIdentification;
		}

		/// <summary>
		/// Removes a device description.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="src">The device repository source.</param>
		public void RemoveDevice(IDeviceIdentification device, IRepositorySource src)
		{
			LList<IDeviceIdentification> removedchildren = new LList<IDeviceIdentification>();
			RemoveDevices(device, src, removedchildren, true);
		}

		/// <summary>
		/// Removes a device description.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="src">The device repository source.</param>
		public void RemoveDevice(IDeviceIdentification device, IRepositorySource src, bool bSaveDeviceCache)
		{
			LList<IDeviceIdentification> removedchildren = new LList<IDeviceIdentification>();
			RemoveDevices(device, src, removedchildren, bSaveDeviceCache);
		}

		/// <summary>
		/// Removes a device description.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="liRemoved">collection needed for recursive call .
		/// Dependend device is removed only once, than the remove event is called.</param>
		/// <param name="bSaveDeviceCache">whether the DeviceCache is to be saved after the method.
		/// must normally be set to true, but only false if the DeviceCache is updated at the end of a longer operation anyway.</param>
		internal void RemoveDevices(IDeviceIdentification device, IRepositorySource src, LList<IDeviceIdentification> liRemoved, bool bSaveDeviceCache)
		{
			if (IsInitialized == false)
				Initialize();

			if (src == null)
				src = _defaultRepository;

			// Device can't be a module
			if (device is IModuleIdentification)
				throw new ArgumentException("Cannot remove a submodule of a device");

			try
			{
				// Raise events
				OnDescriptionUninstalling(src, device);
			}
			catch
			{
				// If a handler of the Uninstalling event vetoes, nothing is removed, and dependent
				// devices are left untouched too.
				return;
			}

			// liRemoved is shared across the recursion, so each dependent device is removed at
			// most once, even if dependency chains form a cycle.
			if (!liRemoved.Contains(device))
				liRemoved.Add(device);

			DeviceDescription descr = GetDevice(device) as DeviceDescription;
			if (descr != null && descr.DependentDeviceList.Count > 0)
			{
				// Dependent devices are removed before the device itself, each raising its own
				// events and, when requested, saving the cache.
				foreach (IDeviceIdentification child in descr.DependentDeviceList)
				{
					if (!liRemoved.Contains(child))
						RemoveDevices(child, src, liRemoved, bSaveDeviceCache);
				}
			}

			// Use the uri class for url
			Uri url = new Uri(src.LocationUrl);

			// Dispatch by url scheme
			switch (url.Scheme)
			{
				case "file":
					{
						// File system
						FileSystemRepository.RemoveDevice(src, device);
						break;
					}
				default:
					throw new Exception(string.Format("Unknown repository type '{0}'", url.Scheme));
			}

			// Raise events
			OnDescriptionUninstalled(src, device);

			// Remove from cache
			_deviceCache.RemoveDevice(device, src);

			if (bSaveDeviceCache)
				SaveDeviceCache();
		}

		/// <summary>
		/// Adds a reference to a device description.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="guidObject">The GUID of the object to add.</param>
		public void AddReference(IDeviceIdentification device, Guid guidObject)
		{
			if (IsInitialized == false)
				Initialize();
		}

		/// <summary>
		/// Removes a reference from a device description.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="guidObject">The GUID of the object to remove.</param>
		public void RemoveReference(IDeviceIdentification device, Guid guidObject)
		{
			if (IsInitialized == false)
				Initialize();
		}
		#endregion
	
		#region IDeviceRepository2 Members

		/// <summary>
		/// Returns a collection of all device descriptions in this repository.
		/// </summary>
		/// <returns>The device descriptions.</returns>
		public IDeviceCollection GetAllDevices()
		{
			if (IsInitialized == false)
				Initialize();			

			return _deviceCache.GetDevices();
		}

		/// <summary>
		/// Returns a collection of all device descriptions in all repositories.
		/// </summary>
		/// <param name="deviceContext">The DeviceIdentification of the device the collection is 
		/// requested for, or null to return all devices of all repositories. All submodules of the
		/// device are included in the result collection.</param>
		/// <returns>The device descriptions.</returns>
		public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId)
		{
			// The collection from the cache is cast and extended in place with the modules of the
			// context device. Any failure while adding them is ignored, and the plain device list
			// is returned instead.
			DeviceCollection result = (DeviceCollection)GetAllDevices();

			try
			{
				if (contextDeviceId != null)
				{
					DeviceDescriptionBase device = GetDevice(contextDeviceId) as DeviceDescriptionBase;
					if (device != null)
					{
						result.AddRange(device.DevicesInSameContext);
					}
				}
			}
			catch
			{ }

			return result;
		}

		/// <summary>
		/// Returns a collection of all device descriptions in a repository.
		/// </summary>
		/// <param name="source">The device repository source.</param>
		/// <returns>The device descriptions.</returns>
		public IDeviceCollection GetAllDevices(IRepositorySource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			if (IsInitialized == false)
				Initialize();

			return _deviceCache.GetDevices(source);
		}

		/// <summary>
		/// Returns a collection of all device descriptions in a repository.
		/// </summary>
		/// <param name="deviceContext">The DeviceIdentification of the device the collection is 
		/// requested for, or null to return all devices of all repositories. All submodules of the
		/// device are included in the result collection.</param>
		/// <param name="source">The device repository source, or null to return all devices 
		/// of all repositories.</param>
		/// <returns>The device descriptions.</returns>
		public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source)
		{
			DeviceCollection result = (DeviceCollection)GetAllDevices(source);

			try
			{
				if (contextDeviceId != null)
				{
					DeviceDescriptionBase device = GetDevice(contextDeviceId) as DeviceDescriptionBase;
					if (device != null)
					{
						result.AddRange(device.DevicesInSameContext);
					}
				}
			}
			catch
			{ }

			return result;
		}
		
		/// <summary>
		/// Returns a collection of all device descriptions in this repository that are connectable to a
		/// certain connector type.
		/// </summary>
		/// <param name="stConnectorType">The connector type.</param>
		/// <returns>The device descriptions.</returns>
		public IDeviceCollection GetDevicesConnectableTo(string stConnectorType)
		{
			if (IsInitialized == false)
				Initialize();

			return new DeviceCollection();
		}

		/// <summary>
		/// Returns a device decription.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="source">Returns the device repository source.</param>
		/// <returns>The device description, or null, if the device was not found.</returns>
		public IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source)
		{
			if (device == null)
			{
				source = null;
				return null;
			}

			if (IsInitialized == false)
				Initialize();

			// Special treatment for modules
			if (device is IModuleIdentification)
			{
				DeviceIdentification devid = new DeviceIdentification(device.Type, device.Id, device.Version);

				// A module is found through its parent device, built from the same type, id and
				// version, and then looked up among the parent's modules.
				DeviceDescription parent = (DeviceDescription)_deviceCache.GetDevice(devid, out source);
				if (parent == null)
					return null;
				else
					return parent.DevicesInSameContext.GetDevice(device);
			}

			return _deviceCache.GetDevice(device, out source);
		}

		/// <summary>
		/// Returns a device decription.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <returns>The device description, or null, if the device was not found.</returns>
		public IDeviceDescription GetDevice(IDeviceIdentification device)
		{
			if (device == null)
				return null;

			IRepositorySource src;
			return GetDevice(device, out src);
		}

		/// <summary>
		/// Returns a XmlReader object that contains the whole stored device description, including
		/// nodes that are not imported.
		/// Note that a full device description can contain multiple 'sub'-devices. Therefore, modules
		/// cannot be retrieved using this function.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <returns></returns>
		public XmlReader GetXmlDeviceDescription(IDeviceIdentification device)
		{
			if (device == null)
				return null;

			if (IsInitialized == false)
				Initialize();

			// Try to find device in all repositories
			foreach (IRepositorySource src in _sources)
			{
				Uri url = new Uri(src.LocationUrl);
				if (url.IsFile)
				{
					XmlReader reader = FileSystemRepository.GetXmlDeviceDescription(src, device);
					if (reader != null)
						return reader;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the node of the whole stored device description (including nodes not imported) for the
		/// input device id. Note that a full device description can contain multiple 'sub'-devices. Therefore,
		/// modules cannot be retrieved using this function.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <returns>The XmlNode object containing the whole device description. If the input device description is
		/// invalid or not found, null is returned.</returns>
		public XmlNode GetXmlDeviceNode(IDeviceIdentification device)
		{
			// Input is null? - nothing to do here
			if (device == null)
				return null;

			if (IsInitialized == false)
				Initialize();

			// Try to find device in all repositories
			DeviceDescriptionBase devDesc = (DeviceDescriptionBase)GetDevice(device);
			if (devDesc == null)
				return null;

			return devDesc.DeviceNode;
		}

		/// <summary>
		/// Returns the first global node with the specific name that is found in the whole stored device description
		/// (including nodes not imported) for the input device id.
		/// </summary>
		/// <param name="device">The device identification.</param>
		/// <param name="stNodeName">Name of the node to be returned from the global XML nodes.</param>
		/// <returns>The XmlNode object containing the whole device description. If the input device description is 
		/// invalid or not found, null is returned.</returns>
		public XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName)
		{
			// Input is null? - nothing to do here
			if (device == null)
				return null;

			if (IsInitialized == false)
				Initialize();

			// Try to find device in all repositories
			DeviceDescriptionBase devDesc = (DeviceDescriptionBase)GetDevice(device);
			if (devDesc == null || devDesc.DeviceNode == null || devDesc.DeviceNode.OwnerDocument == null)
				return null;

			XmlNodeList tags = devDesc.DeviceNode.OwnerDocument.GetElementsByTagName(stNodeName);
			if (tags.Count > 0)
				return tags[0];
			return null;
		}

		/// <summary>
		/// Returns the device category with specific type guid.
		/// </summary>
		/// <param name="typeGuid">The category type guid.</param>
		public IDeviceCategory GetDeviceCategory(Guid typeGuid)
		{
			IDeviceCategory category = null;
			if (_deviceCategoriesByGuid.TryGetValue(typeGuid, out category))
				return category;
			else
				return null;
		}


		/// <summary>
		/// Returns the device category with specific device category id (not Guid).
		/// </summary>
		/// <param name="nDeviceCategory">The device category id</param>
		public IDeviceCategory GetDeviceCategory(int nDeviceCategory)
		{
			IDeviceCategory category = null;
			if (_deviceCategoriesById.TryGetValue(nDeviceCategory, out category))
				return category;
			else
				return null;
		}

		#endregion

		#region IDeviceRepository3 Members

		/// <summary>
		/// Loads a vendor description without importing it.
		/// </summary>
		/// <param name="stFile">The full filename of the vendor description.</param>
		/// <returns>The loaded vendor description.</returns>
		public IVendorDescription LoadVendorDescription(string stFile)
		{
			FileStream stream = null;
			try
			{
				stream = FileSystemRepository.OpenRead(stFile);
				return LoadVendorDescription(stream, LongPath.GetDirectoryName(stFile));
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Loads a vendor description without importing it.
		/// </summary>
		/// <param name="stream">The filename of the vendor description.</param>
		/// <param name="stSourcePath">The base path of the vendor description, which is needed to
		/// find dependent files.</param>
		/// <returns>The loaded vendor description.</returns>
		public IVendorDescription LoadVendorDescription(Stream stream, string stSourcePath)
		{
			if (IsInitialized == false)
				Initialize();

			if (stSourcePath == null)
				stSourcePath = string.Empty;

			return VendorDescriptionFile.LoadVendorDescription(stream);
		}

		/// <summary>
		/// Imports a vendor description using a file.
		/// </summary>
		/// <param name="stream">A stream for the vendor description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <returns>The vendor identification, if the device could be imported, otherwise null.</returns>
		public IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src)
		{
			FileStream stream = null;
			try
			{
				stream = FileSystemRepository.OpenRead(stFile);
				return ImportVendorDescription(stream, src, LongPath.GetDirectoryName(stFile));
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Imports a vendor description.
		/// </summary>
		/// <param name="stream">A stream to the vendor description.</param>
		/// <param name="src">The device repository source.</param>
		/// <param name="stSourcePath">The path of the source stream. This is used
		/// to search for dependent files.</param>
		/// <returns>The vendor identification, if the device could be imported, otherwise null.</returns>
		public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath)
		{
			if (IsInitialized == false)
				Initialize();

			if (src == null)
				src = _defaultRepository;

			if (stSourcePath == null)
				stSourcePath = string.Empty;

			long startPos = stream.Position;

			// Load vendor description to get the vendor ID
			VendorDescription vendor = VendorDescriptionFile.LoadVendorDescription(stream);
			stream.Seek(startPos, System.IO.SeekOrigin.Begin);

			// use the uri class for url
			Uri url = new Uri(src.LocationUrl);

			// Dispatch by url scheme
			switch (url.Scheme)
			{
				case "file":
					{
						FileSystemRepository.ImportVendorDescription(stream, src, vendor, stSourcePath);

						return vendor;
					}
				default:
					throw new Exception(string.Format("Unknown repository type '{0}'", url.Scheme));
			}
		}

		/// <summary>
		/// Removes a vendor description.
		/// </summary>
		/// <param name="nVendorId">The vendor ID.</param>
		/// <param name="src">The device repository source.</param>
		public void RemoveVendorDescription(int nVendorId, IRepositorySource src)
		{
			if (IsInitialized == false)
				Initialize();

			if (src == null)
				src = _defaultRepository;

			// Use the uri class for url
			Uri url = new Uri(src.LocationUrl);

			// Dispatch by url scheme
			switch (url.Scheme)
			{
				case "file":
					{
						// File system
						FileSystemRepository.RemoveVendorDescription(src, nVendorId);
						break;
					}
				default:
					throw new Exception(string.Format("Unknown repository type '{0}'", url.Scheme));
			}
		}

		/// <summary>
		/// Returns a vendor decription.
		/// </summary>
		/// <param name="nVendorId">The vendor ID.</param>
		/// <returns>The vendor description, of null if not found.</returns>
		public IVendorDescription GetVendorDescription(int nVendorId)
		{
			IRepositorySource src;
			return GetVendorDescription(nVendorId, out src);
		}

		/// <summary>
		/// Returns a vendor decription.
		/// </summary>
		/// <param name="nVendorId">The vendor ID.</param>
		/// <param name="src">Returns the device repository source, or null if not found.</param>
		/// <returns>The vendor description, or null if not found.</returns>
		public IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource src)
		{
			if (IsInitialized == false)
				Initialize();

			// On first use the vendor cache is created empty and the lookup goes straight to the
			// repositories. Later calls try the cache first.
			if (_vendorCache == null)
				_vendorCache = new VendorCache();
			else
			{
				IVendorDescription descr = _vendorCache.GetVendor(nVendorId, out src);
				if (descr != null)
					return descr;
			}

			// Search in all repositories
			foreach (IRepositorySource loc in _sources)
			{
				// use the uri class for url
				Uri url = new Uri(loc.LocationUrl);

				// Dispatch by url scheme
				if (url.IsFile)
				{
					// File system
					IVendorDescription descr = FileSystemRepository.GetVendorDescription(loc, nVendorId);
					if (descr != null)
					{
						_vendorCache.AddVendor(descr, loc);
						src = loc;
						return descr;
					}
				}
			}

			src = null;
			return null;
		}

		/// <summary>
		/// Returns all vendor descriptions.
		/// </summary>
		/// <returns>The vendor descriptions.</returns>
		public IVendorDescription[] GetAllVendorDescriptions()
		{
			if (IsInitialized == false)
				Initialize();

			LList<IVendorDescription> vendors = new LList<IVendorDescription>();

			// Search in all repositories
			foreach (IRepositorySource loc in _sources)
			{
				LList<IVendorDescription> repVendors = null;

				// use the uri class for url
				Uri url = new Uri(loc.LocationUrl);

				// Dispatch by url scheme
				if (url.IsFile)
				{
					repVendors = FileSystemRepository.GetAllVendorDescriptions(loc);
				}

				if (repVendors != null)
				{
					foreach (IVendorDescription descr2 in repVendors)
					{
						if (!vendors.Contains(descr2))
							vendors.Add(descr2);
					}
				}
			}

			IVendorDescription[] descrs = new IVendorDescription[vendors.Count];
			vendors.CopyTo(descrs);

			return descrs;
		}

		/// <summary>
		/// Returns all vendor descriptions of a repository.
		/// </summary>
		/// <param name="src">The device repository source.</param>
		/// <returns>The vendor descriptions.</returns>
		public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource src)
		{
			if (src == null)
				throw new ArgumentNullException("src");

			if (IsInitialized == false)
				Initialize();

			// use the uri class for url
			Uri url = new Uri(src.LocationUrl);

			LList<IVendorDescription> repVendors = new LList<IVendorDescription>();

			// Dispatch by url scheme
			if (url.IsFile)
			{
				repVendors = FileSystemRepository.GetAllVendorDescriptions(src);
			}

			if (repVendors != null)
			{
				IVendorDescription[] descrs = new IVendorDescription[repVendors.Count];
				repVendors.CopyTo(descrs);
				return descrs;
			}

			return new IVendorDescription[0];
		}

		/// <summary>
		/// Returns a device family description.
		/// </summary>
		/// <param name="stFamily">The family: string "VendorId:FamilyId".</param>
		/// <returns>The device family description, or null if the family is not found.</returns>
		public IDeviceFamily GetDeviceFamily(string stFamily)
		{
			if (stFamily == null)
				throw new ArgumentNullException("stFamily");

			int nVendorId = -1;
			int nFamilyId = -1;

			try
			{
				// Expected format "VendorID:FamilyID", for example "3:12" gives vendor 3 and
				// family 12. A missing part or a non-numeric part becomes an ArgumentException.
				string[] ids = stFamily.Split(':');

				nVendorId = int.Parse(ids[0]);
				nFamilyId = int.Parse(ids[1]);
			}
			catch (Exception)
			{
				throw new ArgumentException("stFamily must be in the format VendorID:FamilyID.");
			}

			IVendorDescription vendor = GetVendorDescription(nVendorId);
			if (vendor == null)
				return null;

			return vendor.GetFamily(nFamilyId);
		}

		#endregion

		#region IDeviceRepository3 Members
		protected static string GetSystemPath()
		{
			try
			{
				// The section for the current profile is tried first and "Default" after it. Any
				// read error, or a missing entry, yields an empty string, which makes the caller
				// fall back to the "Devices" folder under the root.
				string configFile = LongPath.Combine(LongPath.Combine(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.RootFolder, "Settings"), "RepositoryLocations.ini");
				if (LongPathFile.Exists(configFile))
				{
					PELTELOR.ElreVia.IniFiles.IniFile iFile = new PELTELOR.ElreVia.IniFiles.IniFile();

					iFile.Load(configFile);

					string iniSection = APEnvironment.ProfileName;

					PELTELOR.ElreVia.IniFiles.IniSection iSection = iFile.ReadSection(iniSection);

					if (iSection == null)
						iSection = iFile.ReadSection("Default");

					if (iSection != null)
					{
						PELTELOR.ElreVia.IniFiles.IniSectionEntry iEntry = iSection.GetSectionEntry("Devices");
						if (iEntry != null)
						{
							return iEntry.GetValue();
						}
					}
				}
			}
			catch { }

			return String.Empty;
		}
		#endregion

		#region IDeviceRepository4 Members

		/// <summary>
		/// This property can reset initialization. If another process rewrote a source's cache
		/// file, the file's write time differs from the one recorded at the last save. If the cache
		/// file is missing while the source has subdirectories, the cache is stale. Either way the
		/// next access runs Initialize again. Errors during the check are ignored.
		/// </summary>
		protected bool IsInitialized
		{
			get
			{
				if (_bIsInitialized)
				{
					foreach (IRepositorySource source in _sources)
					{
						if (!string.IsNullOrEmpty(source.LocationUrl) && source is RepositorySource)
						{
							string sCacheFilePath = GetDeviceCachePath(source);

							try
							{
								if (LongPathFile.Exists(sCacheFilePath))
								{
									if ((source as RepositorySource).LastCacheWrite != File.GetLastWriteTime(sCacheFilePath))
										_bIsInitialized = false;
								}
								else
								{
									if (LongPathDirectory.GetDirectories(source.LocationUrl, "*", SearchOption.TopDirectoryOnly).Length > 0)
										_bIsInitialized = false;
								}
							}
							catch { }
						}
					}
				}
				return _bIsInitialized;
			}
		}

		internal static IRepositorySource DefaultRepository
		{
			get
			{
				string stPath = GetSystemPath();
				if (stPath == String.Empty)
					stPath = LongPath.Combine(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.RootFolder, "Devices");

				// An OEM-configured location overrides both the ini setting and the default
				// folder.
				if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "SystemRepositoryLocation"))
					stPath = APEnvironment.Engine.OEMCustomization.GetStringValue("DeviceRepository", "SystemRepositoryLocation");

				Uri url = new Uri(stPath);
				return new RepositorySource("System Repository", url.ToString(), true);
			}
		}

		/// <summary>
		/// Initializes the device repository.
		/// </summary>
		protected void Initialize()
		{
			// _bInitInProgress guards against re-entry, because calls made during initialization
			// (cache loading, reimport check) go through members that call Initialize.
			if (_bIsInitialized == true || _bInitInProgress == true)
				return;

			try
			{
				_bInitInProgress = true;

				// Create sources array
				_sources = new RepositorySourceList();

				LList<IRepositorySource> repos = OptionsHelper.Repositories;
				if (repos.Count > 0)
				{
					// When several repositories are marked Internal, the last one becomes the
					// default.
					foreach (RepositorySource repo in repos)
					{
						if (repo.Internal == true)
							_defaultRepository = repo;

						_sources.Add(repo);
					}
				}
				else
				{
					_defaultRepository = DefaultRepository as RepositorySource;
					_sources.Add(_defaultRepository);
				}

				_deviceCategoriesByGuid = APEnvironment.CreateDeviceCategories().ToDictionary(c => TypeGuidAttribute.FromObject(c).Guid);
				// Only categories with a non-negative id are indexed by id. A duplicate GUID or a
				// duplicate id throws from ToDictionary.
				_deviceCategoriesById = _deviceCategoriesByGuid.Select(kvp => kvp.Value).Where(category => category.Category >= 0).
					ToDictionary(category => category.Category);

				InitializeDeviceCache();

				// Initialization is flagged as done before the reimport check, so the check's
				// access to the cache does not start initialization again.
				_bIsInitialized = true;
				ReImportDevicesCheck();
			}
			finally
			{
				_bInitInProgress = false;
			}
		}

		internal void InitializeDeviceCache()
		{
			// import all devices in all sources

			_deviceCache = new DeviceCache();
			// The slow rebuild with a progress dialog runs only when some source has device
			// folders but no cache entries that could be loaded.
			if (LoadDeviceCache())
				return;

			IProgressCallback progCb = ((IEngine)APEnvironment.Engine).StartLengthyOperation();
			progCb.Abortable = false;
			progCb.NextTask(Strings.RebuildDeviceCache, -1, String.Empty);

			try
			{
				// clear the caches
				_deviceCache = new DeviceCache();

				foreach (IRepositorySource source in _sources)
				{
					if (!string.IsNullOrEmpty(source.LocationUrl))
					{
						try
						{
							DeviceCollection devices = null;

							// use the uri class for url
							Uri url = new Uri(source.LocationUrl);

							// Dispatch by url scheme
							if (url.IsFile)
							{
								// Get all devices from cache
								devices = FileSystemRepository.GetAllDevicesFromCache(source);
								// Cache entries are preferred. An empty cache triggers a full scan
								// of the source directory, and a failing source is skipped.
								if (devices == null || devices.Count == 0)
								{
									devices = FileSystemRepository.GetAllDevices(source, progCb);
								}
							}

							if (devices != null)
							{
								foreach (IDeviceDescription device in devices)
								{
									_deviceCache.AddDevice(device, source);
								}
							}
						}
						catch
						{
						}
					}
				}

				progCb.NextTask(Strings.RebuildSaveCache, -1, String.Empty);

				// Save caches (to disk)
				SaveDeviceCache();
			}
			finally
			{
				progCb.Finish();
			}
		}

		private DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceLogicalDevice[] SaveLogicalDevices(LogicalDeviceList logDevices)
		{
			// The array is sized up front. If enumeration throws, the remaining slots stay null
			// and the array is still returned.
			DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceLogicalDevice[] curLogDevices = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceLogicalDevice[logDevices.Count];
			try
			{
				int iLogicalDeviceNumber = 0;
				foreach(LogicalDevice logDevice in logDevices)
				{
					curLogDevices[iLogicalDeviceNumber] = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceLogicalDevice();
					curLogDevices[iLogicalDeviceNumber].MatchingLogicalDevice = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice[logDevice.MatchingDevices.Count];
					int iMatchingLogDeviceNumber = 0;
					foreach (var tmpDevice in logDevice.MatchingDevices)
					{
						curLogDevices[iLogicalDeviceNumber].MatchingLogicalDevice[iMatchingLogDeviceNumber] = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice();
						if (tmpDevice is IModuleIdentification)
						{
							curLogDevices[iLogicalDeviceNumber].MatchingLogicalDevice[iMatchingLogDeviceNumber].Item = (tmpDevice as IModuleIdentification).ModuleId;
						}
						else
						{
							PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass.DeviceRefTypeDeviceIdentification matchingDevice = new DeviceCacheClass.DeviceRefTypeDeviceIdentification();
							matchingDevice.deviceId = tmpDevice.Id;
							matchingDevice.deviceType = tmpDevice.Type;
							matchingDevice.version = tmpDevice.Version;
							curLogDevices[iLogicalDeviceNumber].MatchingLogicalDevice[iMatchingLogDeviceNumber].Item = matchingDevice;
						}

						++iMatchingLogDeviceNumber;
					}
					++iLogicalDeviceNumber;
				}
			}
			catch { }
			return curLogDevices;
		}

		private DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceConnector[] SaveConnectors(IConnectorCollection connectors, LDictionary<int, StringRef> dictStringRefs)
		{
			//create all connector entrys
			PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceConnector[] curConnectors = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceConnector[connectors.Count];
			for (int nCurrentConnectorNumber = 0; nCurrentConnectorNumber < connectors.Count; nCurrentConnectorNumber++)
			{
				curConnectors[nCurrentConnectorNumber] = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceConnector();
				curConnectors[nCurrentConnectorNumber].connectorId = connectors[nCurrentConnectorNumber].ConnectorId;
				curConnectors[nCurrentConnectorNumber].moduleType = connectors[nCurrentConnectorNumber].ModuleType;
				curConnectors[nCurrentConnectorNumber].role = connectors[nCurrentConnectorNumber].ConnectorRole;
				curConnectors[nCurrentConnectorNumber].@interface = connectors[nCurrentConnectorNumber].Interface;
				curConnectors[nCurrentConnectorNumber].hostpath = connectors[nCurrentConnectorNumber].HostPath;
				curConnectors[nCurrentConnectorNumber].@explicit = connectors[nCurrentConnectorNumber].IsExplicit;

				//subinterfaces
				Connector connector = connectors[nCurrentConnectorNumber] as Connector;
				if (connector != null && connector.AdditionalInterfaces.Count > 0)
				{
					curConnectors[nCurrentConnectorNumber].AdditionalInterface = new DeviceCacheClass.ConnectorTypeAdditionalInterface[connector.AdditionalInterfaces.Count];
					int nCurrentSubInterface = 0;
					foreach (string itfs in connector.AdditionalInterfaces)
					{
						curConnectors[nCurrentConnectorNumber].AdditionalInterface[nCurrentSubInterface] = new DeviceCacheClass.ConnectorTypeAdditionalInterface();
						curConnectors[nCurrentConnectorNumber].AdditionalInterface[nCurrentSubInterface].@interface = itfs;
						++nCurrentSubInterface;
					}
				}

				//interface property
				if (connectors[nCurrentConnectorNumber].VisibleInterfaceName != String.Empty)
				{
					StringRef strRef = (connectors[nCurrentConnectorNumber] as Connector).InterfaceName;
					// Key zusammenbauen (namespace:identifier)
					curConnectors[nCurrentConnectorNumber].InterfaceName = new PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass.StringRefType();
					curConnectors[nCurrentConnectorNumber].InterfaceName.name = strRef.Namespace + ":" + strRef.Identifier;
					curConnectors[nCurrentConnectorNumber].InterfaceName.Value = strRef.Default;

					// Keys are XOR hashes of identifier and namespace, so two different references
					// that collide keep only the first one. The same key is recomputed when
					// strings are written out, which keeps only referenced strings.
					int nHashCode = strRef.Identifier.GetHashCode() ^ strRef.Namespace.GetHashCode();
					if (!dictStringRefs.ContainsKey(nHashCode))
						dictStringRefs.Add(nHashCode, (connectors[nCurrentConnectorNumber] as Connector).InterfaceName);
				}

				curConnectors[nCurrentConnectorNumber].DriverInfo = new DeviceCacheClass.DriverInfoType();
				curConnectors[nCurrentConnectorNumber].DriverInfo.needsBusCycle = connectors[nCurrentConnectorNumber].NeedsBusCycle;
			}
			return curConnectors;
		}

		/// <summary>
		/// Get DeviceCache.xml path.
		/// </summary>
		internal static string GetDeviceCachePath(IRepositorySource location)
		{
			// use the uri class for url
			Uri url = new Uri(location.LocationUrl);

			// Dispatch by url scheme
			if (url.IsFile)
			{
				// File system
				string stCacheFile = LongPath.Combine(url.LocalPath, "devicecache.xml");
				return stCacheFile;
			}

			return string.Empty;
		}

		/// <summary>
		/// Delete all caches.
		/// </summary>
		private void DeleteDeviceCache()
		{
			foreach (IRepositorySource source in _sources)
			{
				try
				{
					string stCacheFile = GetDeviceCachePath(source);
					LongPathFile.Delete(stCacheFile, false, false);
				}
				catch { }
			}
			APEnvironment.TargetSettingsMgr.Reload();
		}

		/// <summary>
		/// Save all caches.
		/// </summary>
		public void SaveDeviceCache()
		{
			// One cache file is written per source, containing only that source's devices. A
			// failure for one source is swallowed and does not stop the others.
			foreach (IRepositorySource source in _sources)
			{
				if (string.IsNullOrEmpty(source.LocationUrl) == false)
				{
					// write device cache
					try
					{
						Stream stream = null;
						// use the uri class for url
						stream = FileSystemRepository.OpenWrite(GetDeviceCachePath(source));
						if (stream != null)
						{
							try
							{
								XmlSerializer serializer = new XmlSerializer(typeof(DeviceCacheClass.DeviceCacheDescription));

								Encoding encoding = System.Text.Encoding.UTF8;

								XmlTextWriter xmlWriter = new XmlTextWriter(stream, encoding);
								xmlWriter.Formatting = Formatting.Indented;

								DeviceCacheClass.DeviceCacheDescription curCache = new DeviceCacheClass.DeviceCacheDescription();
								IDeviceCollection devices = _deviceCache.GetDevices(source);
								curCache.Devices = new DeviceCacheClass.DeviceCacheDescriptionDevices[devices.Count];
								int curdevice = 0;
								foreach (IDeviceDescription device in (IEnumerable)devices)
								{
									// dictionary for strings which are exported, otherwise the caching time is n x worst case
									LDictionary<int, StringRef> dictStringRefs = new LDictionary<int, StringRef>();

									// file namespace, gets filled in DeviceInfo of Devices, Modules and connectors:
									FileTypeNameSpace fileNameSpace = new FileTypeNameSpace();

									DeviceCacheClass.DeviceCacheDescriptionDevices curCacheDevice = new DeviceCacheClass.DeviceCacheDescriptionDevices();
									curCache.Devices[curdevice] = curCacheDevice;

									if (device is DeviceDescription)
									{
										DeviceDescription devdesc = (DeviceDescription)device;
										DeviceCollection modules = devdesc.DevicesInSameContext;

										//import plugin version
										curCacheDevice.ImportPluginVersion = new DeviceCacheClass.DeviceCacheDescriptionDevicesImportPluginVersion();
										curCacheDevice.ImportPluginVersion.Value = devdesc.ImportPluginVersion.ToString();
										curCacheDevice.ImportPluginVersion.DevDescInvalid = devdesc.DevDescInvalid;

										if (devdesc.ExternalConverterPluginVersionSpecified)
										{
											curCacheDevice.ExternalConverterPluginVersion = new DeviceCacheClass.DeviceCacheDescriptionDevicesExternalConverterPluginVersion();
											// An invalid external converter is stored with an
											// empty version, so the next check sees it as needing
											// a reimport.
											if (devdesc.ExternalConverterInvalid) curCacheDevice.ExternalConverterPluginVersion.Value = string.Empty;
											else curCacheDevice.ExternalConverterPluginVersion.Value = devdesc.ExternalConverterPluginVersion.ToString();
											curCacheDevice.ExternalConverterPluginVersion.DevDescInvalid = devdesc.ExternalConverterInvalid;
										}

										if (modules.Count > 0)
										{
											curCacheDevice.Modules = new DeviceCacheClass.DeviceCacheDescriptionDevicesModule[modules.Count];
											int curmodule = 0;
											foreach (ModuleDescription submod in modules)
											{
												DeviceCacheClass.DeviceCacheDescriptionDevicesModule curCacheSubModule =
													new DeviceCacheClass.DeviceCacheDescriptionDevicesModule();
												curCacheSubModule.hideInCatalogue = submod.HideInCatalogue;
												curCacheDevice.Modules[curmodule] = curCacheSubModule;

												DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfo curModuleInfo = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfo();
												curCacheSubModule.DeviceInfo = curModuleInfo;

												DeviceInfo curDi = (DeviceInfo)submod.DeviceInfo;
												if (curDi != null)
												{
													curDi.ExportForDeviceCache(curModuleInfo, fileNameSpace, dictStringRefs);
												}

												if (submod.DeviceIdentification != null)
													curCacheSubModule.ModuleId = ((ModuleIdentification)submod.DeviceIdentification).ModuleId;

												curCacheSubModule.Connector = SaveConnectors(submod.Connectors, dictStringRefs);

												curCacheSubModule.LogicalDevice = SaveLogicalDevices(submod.LogicalDeviceList);

												++curmodule;
											}
										}
										curCacheDevice.Device = new DeviceCacheClass.DeviceCacheDescriptionDevicesDevice();
										curCacheDevice.Device.hideInCatalogue = device.HideInCatalogue;
										if (devdesc.FuncAttributes.Count > 0 || devdesc.FuncChildObjects.Count > 0)
										{
											int curFunctionArray = 0;
											int allFunctionCount = devdesc.FuncAttributes.Count + devdesc.FuncChildObjects.Count;
											curCacheDevice.Device.Functional = new Object[allFunctionCount];
											foreach (KeyValuePair<Guid, string> childObj in devdesc.FuncChildObjects)
											{
												DeviceCacheClass.ChildObjectType childObject = new DeviceCacheClass.ChildObjectType();
												childObject.ObjectGuid = childObj.Key.ToString();
												childObject.ObjectName = childObj.Value.ToString();
												curCacheDevice.Device.Functional[curFunctionArray++] = childObject;
											}
											foreach (KeyValuePair<string, string> attrib in devdesc.FuncAttributes)
											{
												DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceAttribute attribute = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceAttribute();
												attribute.name = attrib.Key.ToString();
												attribute.Value = attrib.Value.ToString();
												curCacheDevice.Device.Functional[curFunctionArray++] = attribute;
											}
										}
										if (devdesc.CompatibleVersions.Count > 0)
										{
											curCacheDevice.Device.CompatibleVersions = new string[devdesc.CompatibleVersions.Count];
											devdesc.CompatibleVersions.CopyTo(curCacheDevice.Device.CompatibleVersions);
										}

										if (devdesc.DependentDeviceList.Count > 0)
										{
											curCacheDevice.Device.DependentDevice = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDependentDevice();
											curCacheDevice.Device.DependentDevice.AutoInsertDependentDevices = devdesc.AutoInsertDependentDevices;
											curCacheDevice.Device.DependentDevice.DeviceIdentification = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification[devdesc.DependentDeviceList.Count];
											for(int i=0;i<devdesc.DependentDeviceList.Count;++i)
											{
												curCacheDevice.Device.DependentDevice.DeviceIdentification[i] = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification();
												curCacheDevice.Device.DependentDevice.DeviceIdentification[i].Type = devdesc.DependentDeviceList[i].Type;
												curCacheDevice.Device.DependentDevice.DeviceIdentification[i].Id = devdesc.DependentDeviceList[i].Id;
												curCacheDevice.Device.DependentDevice.DeviceIdentification[i].Version = devdesc.DependentDeviceList[i].Version;
											}
										}

										DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceIdentification curDeviceId = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceIdentification();
										curCacheDevice.Device.DeviceIdentification = curDeviceId;
										curDeviceId.Id = device.DeviceIdentification.Id;
										curDeviceId.Type = device.DeviceIdentification.Type;
										curDeviceId.Version = device.DeviceIdentification.Version;

										DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfo curDeviceInfo = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfo();
										curCacheDevice.Device.DeviceInfo = curDeviceInfo;
										((DeviceInfo)device.DeviceInfo).ExportForDeviceCache(curDeviceInfo, fileNameSpace, dictStringRefs);

										if (device is DeviceDescription)
										{
											curCacheDevice.Device.LogicalDevice = SaveLogicalDevices((device as DeviceDescription).LogicalDeviceList);
										}

										curCacheDevice.Device.Connector = SaveConnectors(device.Connectors, dictStringRefs);

										// check if any languages where exported
										if (fileNameSpace.languages.Count > 0)
										{
											curCacheDevice.Files = new DeviceCacheClass.DeviceCacheDescriptionDevicesFiles();
											curCacheDevice.Files.@namespace = fileNameSpace.stNameSpace;
											curCacheDevice.Files.Language = new DeviceCacheClass.DeviceCacheDescriptionDevicesFilesLanguage[fileNameSpace.languages.Count];
											int nLanguageIndex = 0;

											foreach (FileTypeLanguageList curLanguages in fileNameSpace.languages)
											{
												curCacheDevice.Files.Language[nLanguageIndex] = new DeviceCacheClass.DeviceCacheDescriptionDevicesFilesLanguage();
												curCacheDevice.Files.Language[nLanguageIndex].lang = curLanguages.stLanguage;

												//create array with all files of the file list
												DeviceCacheClass.FileType[] curFileInfo = new DeviceCacheClass.FileType[curLanguages.filelist.Count];
												curCacheDevice.Files.Language[nLanguageIndex].File = curFileInfo;

												int nFileIndex = 0;

												//iterate files for the language
												foreach (DeviceCacheClass.FileType curFile in curLanguages.filelist)
												{
													curFileInfo[nFileIndex] = new DeviceCacheClass.FileType();
													curFileInfo[nFileIndex].fileref = curFile.fileref;
													curFileInfo[nFileIndex].identifier = curFile.identifier;
													curFileInfo[nFileIndex].Item = curFile.Item;

													++nFileIndex;
												}
												++nLanguageIndex;
											}
										}

										// save all strings
										if (device is DeviceDescription)
										{
											try
											{
												LDictionary<int, DescriptionDevicesStrings> dictDescriptionDeviceStrings = new LDictionary<int, DescriptionDevicesStrings>();

												LocalizedStringTable lStringTable = (device as DeviceDescription).localStringTable;
												if (lStringTable != null && lStringTable.Dictionary != null && lStringTable.Dictionary.Count > 0)
												{
													foreach (KeyValuePair<LangRefKey, string> curEntry in lStringTable.Dictionary)
													{
														LangRefKey langRefKey = curEntry.Key;

														//check if string is in cached dictionary
														int nHashCode = langRefKey._stIdentifier.GetHashCode() ^ langRefKey._stNamespace.GetHashCode();
														if (dictStringRefs.ContainsKey(nHashCode) == true)
														{
															// crate ne XML Element
															DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString xmlString = new DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString();
															xmlString.identifier = langRefKey._stIdentifier;
															xmlString.Value = curEntry.Value;

															//the dictionary for all namespaces
															int nNameSpaceHash = langRefKey._stNamespace.GetHashCode();
															DescriptionDevicesStrings currentStringNameSpace = null;
															if (dictDescriptionDeviceStrings.TryGetValue(nNameSpaceHash, out currentStringNameSpace) == false)
															{
																currentStringNameSpace = new DescriptionDevicesStrings();
																currentStringNameSpace.stNamespace = langRefKey._stNamespace;
																dictDescriptionDeviceStrings.Add(nNameSpaceHash, currentStringNameSpace);
															}

															int nLanguageHash = langRefKey._stLang.GetHashCode();
															DescriptionDevicesStringsLanguage currentStringLanguage = null;
															if (currentStringNameSpace.dictLanguages.TryGetValue(nLanguageHash, out currentStringLanguage) == false)
															{
																currentStringLanguage = new DescriptionDevicesStringsLanguage();
																currentStringLanguage.stLanguage = langRefKey._stLang;
																currentStringNameSpace.dictLanguages.Add(nLanguageHash, currentStringLanguage);
															}

															// Identical identifier and value pairs within one
															// language are written only once. As the key is a
															// hash, a collision drops a distinct string too.
															int nStringHash = xmlString.identifier.GetHashCode() ^ xmlString.Value.GetHashCode();
															if (currentStringLanguage.dictLanguageStrings.ContainsKey(nStringHash) == false)
																currentStringLanguage.dictLanguageStrings.Add(nStringHash, xmlString);
														}
													}

													//check if any string was added
													if (dictDescriptionDeviceStrings.Count > 0)
													{
														curCacheDevice.Strings = new DeviceCacheClass.DeviceCacheDescriptionDevicesStrings[dictDescriptionDeviceStrings.Count];
														int stringNamespace = 0;

														//iterate namespace in cached dictionary
														foreach (DescriptionDevicesStrings strNamespace in dictDescriptionDeviceStrings.Values)
														{
															//create xml string for namespace
															DeviceCacheClass.DeviceCacheDescriptionDevicesStrings strXmlNameSpace = new DeviceCacheClass.DeviceCacheDescriptionDevicesStrings();
															curCacheDevice.Strings[stringNamespace] = strXmlNameSpace;
															strXmlNameSpace.@namespace = strNamespace.stNamespace;
															strXmlNameSpace.Language = new DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguage[strNamespace.dictLanguages.Count];
															int stringLanguage = 0;

															//iterate languages in cached dictionary
															foreach (DescriptionDevicesStringsLanguage strLanguage in strNamespace.dictLanguages.Values)
															{
																//create xml element for language
																DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguage strXmlLanguage = new DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguage();
																strXmlNameSpace.Language[stringLanguage] = strXmlLanguage;

																strXmlLanguage.lang = strLanguage.stLanguage;
																strXmlLanguage.String = new DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString[strLanguage.dictLanguageStrings.Count];

																strLanguage.dictLanguageStrings.Values.CopyTo(strXmlLanguage.String, 0);
																++stringLanguage;
															}
															++stringNamespace;
														}
													}
												}
											}
											catch { }
										}
									}
									++curdevice;
								}
								//serialize always devices of same repository
								if (devices.Count > 0)
								{
									serializer.Serialize(xmlWriter, curCache);
								}
							}
							catch { }
							finally { stream.Close(); }
						}
					}
					catch { }

					// update source modification date
					string lastWriteTime = GetDeviceCachePath(source);
					// The file's write time is recorded so that IsInitialized can later tell
					// whether another process replaced the cache.
					if (LongPathFile.Exists(lastWriteTime))
					{
						if (source is RepositorySource)
						{
							(source as RepositorySource).LastCacheWrite = File.GetLastWriteTime(lastWriteTime);
						}
					}
				}
			}

			APEnvironment.TargetSettingsMgr.Reload();

			// check for devices, that need a reimport
			ReImportDevicesCheck();
		}

		/// <summary>
		/// load device cache from device cache file in each source respectively
		/// </summary>
		/// <returns>returns true, if all existing devices were found in the cache file, false if not</returns>
		public bool LoadDeviceCache()
		{
			bool retval = true;
			foreach (IRepositorySource source in _sources)
			{
				if (!string.IsNullOrEmpty(source.LocationUrl))
				{
					// Get all devices from cache
					IDeviceCollection devices = FileSystemRepository.GetAllDevicesFromCache(source);
					// A source whose cache has no devices counts as complete only if its folder
					// has no device subdirectories. A source without a location always forces a
					// rebuild.
					if (devices != null && devices.Count > 0)
					{
						foreach (IDeviceDescription device in devices)
						{
							_deviceCache.AddDevice(device, source);
						}
						continue;
					}
					Uri url = new Uri(source.LocationUrl);
					if (LongPathDirectory.Exists(url.LocalPath) && LongPathDirectory.GetDirectories(url.LocalPath, "*", SearchOption.TopDirectoryOnly).Length > 0)
						retval = false;
				}
				else
					retval = false;
			}
			return retval;
		}

		/// <summary>
		/// Checks for devices cached from an older version of device handling.
		/// The devices are stored per plugin, because different plugins have different responsibilities.
		/// </summary>
		public void ReImportDevicesCheck()
		{
			//Performance check for reimport of devices:
			DateTime dtstart = DateTime.Now;

			// For each factory whose converter implements IDeviceDescriptionConverter3, cached
			// devices of the converter's responsible types are collected when the converter
			// reports an outdated import or external converter version. Failures of one factory
			// are ignored.
			IDeviceCollection devices = _deviceCache.GetDevices();
			_liDevicesToUpdate.Clear();

			foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
			{
				try
				{
					IDeviceDescriptionConverter3 converter = factory.Create() as IDeviceDescriptionConverter3;
					if (converter != null)
					{
						ReimportData rd = new ReimportData();
						rd.converter = converter;
						rd.factory = factory;
						_liDevicesToUpdate.Add(rd);
						uint[] arrayDevTypesDevDesc = converter.ResponsibleDeviceTypes;
						if (arrayDevTypesDevDesc != null)
							foreach (DeviceDescription descr in (IEnumerable)devices)
							{
								foreach (uint uiType in arrayDevTypesDevDesc)
								{
									if (uiType == descr.DeviceIdentification.Type)
									{
										if (converter.CheckUpdateImportFile(descr.ImportPluginVersion, descr))
										{
											rd.descriptions.Add(descr);
										}

										if (converter is IDeviceDescriptionConverter4 && descr.ExternalConverterPluginVersionSpecified &&
										(converter as IDeviceDescriptionConverter4).CheckUpdateExternalConverterFile(descr.ExternalConverterPluginVersion, descr))
										{
											rd.descriptionsExternalConverter.Add(descr);
										}
									}
								}
							}
					}
				}
				catch { }
			}

			TimeSpan tsoverall = DateTime.Now - dtstart;

			Debug.WriteLine("--- Performance of ReimportDevicesCheck: ---");
			Debug.WriteLine("Overall: " + tsoverall.ToString());

			// When nothing needs a reimport the list is emptied, so ReImportDeviceRepository skips
			// the prompt.
			if (NumberDevicesToReimport == 0)
				_liDevicesToUpdate.Clear();
		}

		/// <summary>
		/// public accessor to find out, whether the internal list of devices to reimport is not empty
		/// </summary>
		public bool ReimportDevicesAdvised
		{
			get { return NumberDevicesToReimport > 0; }
		}

		public bool DevDescShouldReimport(IDeviceDescription devdesc)
		{
			foreach (ReimportData rd in _liDevicesToUpdate)
			{
				if (rd.descriptions.Contains(devdesc)) return true;
			}
			return false;
		}

		public bool DevDescInvalid(IDeviceDescription devdesc)
		{
			return devdesc is DeviceDescription && (devdesc as DeviceDescription).DevDescInvalid;
		}

		public bool ExternalConverterShouldReimport(IDeviceDescription devdesc)
		{
			foreach (ReimportData rd in _liDevicesToUpdate)
			{
				if (rd.descriptionsExternalConverter.Contains(devdesc)) return true;
			}
			return false;
		}

		public bool ExternalConverterInvalid(IDeviceDescription devdesc)
		{
			// A major version of 0 means the external converter was never installed, so that
			// description is not reported as invalid.
			return devdesc is DeviceDescription &&
				(devdesc as DeviceDescription).ExternalConverterInvalid &&
				(devdesc as DeviceDescription).ExternalConverterPluginVersion.Major != 0; // was never installed, when version = 0.0
		}

		/// <summary>
		/// determines, how many devices are stored in the internal list of devices to reimport 
		/// </summary>
		private int NumberDevicesToReimport
		{
			get
			{
				int nRet = 0;
				foreach (ReimportData rd in _liDevicesToUpdate)
				{
					nRet += rd.descriptions.Count;
					nRet += rd.descriptionsExternalConverter.Count;
				}
				return nRet;
			}
		}

		/// <summary>
		/// Reimports the devices from the internal list of devices, which need a reimport
		/// </summary>
		public void ReImportDeviceRepository(PELTELOR.ElreVia.Controls.Controls.TreeTableView treetableFiles)
		{
			if (_liDevicesToUpdate.Count > 0)
			{
				if (APEnvironment.MessageService.Prompt(Strings.QueryReimportRepository.Replace("\\r", Environment.NewLine), PromptChoice.YesNo, PromptResult.No,
					"QueryReimportRepository") == PromptResult.Yes)
				{
					IProgressCallback progCb = ((IEngine)APEnvironment.Engine).StartLengthyOperation();
					progCb.Abortable = false;
					progCb.NextTask(Strings.MessageUpdate, NumberDevicesToReimport, string.Empty);
					foreach (ReimportData rd in _liDevicesToUpdate)
					{
						try
						{
							IRepositorySource curSrc;
							IDeviceDescriptionConverter3 converter = rd.converter as IDeviceDescriptionConverter3;
							IDeviceDescriptionConverterFactory factory = rd.factory;
							bool bSpecial = false;
							if (factory is PELTELOR.ElreVia.FdtCommunicationManager.IFdtCreateDevDescFactory3) bSpecial = true;

							Guid curPluginGuid = ((TypeGuidAttribute)factory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
							converter.StartReImport();

							// Each pass takes the first entry and always removes it, either after
							// a successful rewrite of device.xml or in the fallback below, so the
							// loop ends even when every file fails.
							while (rd.descriptions.Count > 0)
							{
								IDeviceDescription curDescr = rd.descriptions[0];
								DeviceDescriptionBase devDescBase = (DeviceDescriptionBase)_deviceCache.GetDevice(curDescr.DeviceIdentification, out curSrc);

								// use the uri class for url
								Uri url = new Uri(curSrc.LocationUrl);
								string stDirectoryBase = url.LocalPath;
								string stId = FileSystemRepository.EscapeString(curDescr.DeviceIdentification.Id);
								string stVersion = FileSystemRepository.EscapeString(curDescr.DeviceIdentification.Version);

								// Device folder layout: <source>\<type>\<escaped id>\<escaped
								// version>\.
								stDirectoryBase = LongPath.Combine(stDirectoryBase, curDescr.DeviceIdentification.Type +
										"\\" + stId + "\\" + stVersion + "\\");

								try
								{
									// Find files using the file filter
									LList<string> fileList = new LList<string>();
									// FileFilter uses the dialog format "Description|*.a;*.b|...".
									// Odd indices hold the wildcard patterns, for example
									// "XML|*.xml;*.xsd" gives the patterns "*.xml" and "*.xsd".
									string[] filefilters = factory.FileFilter.Split('|');
									for (int k = 0; k < filefilters.Length; k += 2)
									{
										String[] exts = filefilters[k + 1].Split(';');
										foreach (string ext in exts)
										{
											fileList.AddRange(LongPathDirectory.GetFiles(stDirectoryBase, ext, SearchOption.TopDirectoryOnly));
										}
									}

									foreach (string file in fileList)
									{
										// Generated device.xml and sdd.xml files are skipped
										// unless the factory is the FDT kind, in which case every
										// matching file is re-imported.
										if ((!file.ToLowerInvariant().EndsWith("sdd.xml") && !file.ToLowerInvariant().EndsWith("device.xml")) | bSpecial)
										{
											FileStream stream = FileSystemRepository.OpenRead(file);
											DeviceInstallModel.Instance.AddNode(null, curDescr.DeviceInfo.Name, string.Empty, DeviceDescriptionMessageSeverity.Info);
											treetableFiles.Update();
											treetableFiles.FitToControl(false, false);

											progCb.TaskProgress(curDescr.DeviceInfo.Name, 1);

											if (converter.ReImport(stream, file, curDescr))
											{
												for (int i = 0; i < converter.DeviceDescriptionCount; ++i)
												{
													ChunkedMemoryStream devicestream = new ChunkedMemoryStream();
													converter.GetDeviceDescription(i, devicestream);
													IDeviceDescription tmpDevDesc = DeviceDescriptionFile.LoadDeviceDescription(
														new ChunkedMemoryStream(devicestream.ToArray(), 0, (int)devicestream.Position), curSrc);

													// Output matching the outdated description
													// overwrites its device.xml. Every other description
													// the converter produced is imported as a separate
													// device.
													if (curDescr.DeviceIdentification.Equals(tmpDevDesc.DeviceIdentification))
													{
														FileStream newDeviceXmlFile = FileSystemRepository.OpenWrite(LongPath.Combine(stDirectoryBase, "device.xml"));
														newDeviceXmlFile.Write(devicestream.ToArray(), 0, (int)devicestream.Position);

														devicestream.Close();
														newDeviceXmlFile.Close();

														// add the item to the cache
														_deviceCache.AddDevice(tmpDevDesc, curSrc);
														rd.descriptions.Remove(curDescr);
														break;
													}
													else
													{
														devicestream.Position = 0; //jump back to start
														string dirPath = LongPath.GetDirectoryName(file);
														ImportDevice(devicestream, curSrc, dirPath, true, curPluginGuid, false);
														if (converter is IDeviceDescriptionConverterMessages)
														{
															foreach (ConverterMessage devDescMep in (converter as IDeviceDescriptionConverterMessages).Messages)
															{
																DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, devDescMep.Message, devDescMep.Tooltip, devDescMep.Severity);
															}
															(converter as IDeviceDescriptionConverterMessages).Messages.Clear();
														}
													}
												}
											}
											if (converter is IDeviceDescriptionConverterMessages)
											{
												foreach (ConverterMessage devDescMep in (converter as IDeviceDescriptionConverterMessages).Messages)
												{
													DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, devDescMep.Message, devDescMep.Tooltip, devDescMep.Severity);
												}
												(converter as IDeviceDescriptionConverterMessages).Messages.Clear();
											}
											stream.Close();
										}
									}
								}
								catch { }
								// If no reimport replaced the description, it is marked invalid
								// with the converter's version and dropped from the list, so it is
								// not retried within this run.
								if (rd.descriptions.Contains(curDescr))
								{
									(curDescr as DeviceDescription).ImportPluginVersion = converter.GetImportPluginVersion(curDescr);
									(curDescr as DeviceDescription).DevDescInvalid = true;
									rd.descriptions.Remove(curDescr);
								}
							}

							while (rd.descriptionsExternalConverter.Count > 0)
							{
								IDeviceDescription curDescr = rd.descriptionsExternalConverter[0];

								DeviceDescriptionBase devDescBase = (DeviceDescriptionBase)_deviceCache.GetDevice(curDescr.DeviceIdentification, out curSrc);
								// use the uri class for url
								Uri url = new Uri(curSrc.LocationUrl);
								string stDirectoryBase = url.LocalPath;
								string stId = FileSystemRepository.EscapeString(curDescr.DeviceIdentification.Id);
								string stVersion = FileSystemRepository.EscapeString(curDescr.DeviceIdentification.Version);

								stDirectoryBase = LongPath.Combine(stDirectoryBase, curDescr.DeviceIdentification.Type +
										"\\" + stId + "\\" + stVersion + "\\");

								try
								{
									// Find files using the file filter
									LList<string> fileList = new LList<string>();
									string[] filefilters = factory.FileFilter.Split('|');
									for (int k = 0; k < filefilters.Length; k += 2)
									{
										String[] exts = filefilters[k + 1].Split(';');
										foreach (string ext in exts)
										{
											fileList.AddRange(LongPathDirectory.GetFiles(stDirectoryBase, ext, SearchOption.TopDirectoryOnly));
										}
									}

									foreach (string file in fileList)
									{
										if (!file.ToLowerInvariant().EndsWith("device.xml") && !file.ToLowerInvariant().EndsWith("sdd.xml"))
										{
											FileStream stream = FileSystemRepository.OpenRead(file);

											progCb.TaskProgress(curDescr.DeviceInfo.Name, 1);

											if (converter.ReImport(stream, file, curDescr))
											{
												for (int i = 0; i < converter.DeviceDescriptionCount; ++i)
												{
													ChunkedMemoryStream devicestream = new ChunkedMemoryStream();
													converter.GetDeviceDescription(i, devicestream);
													IDeviceDescription tmpDevDesc = DeviceDescriptionFile.LoadDeviceDescription(
														new ChunkedMemoryStream(devicestream.ToArray(), 0, (int)devicestream.Position), curSrc);

													if (curDescr.DeviceIdentification.Equals(tmpDevDesc.DeviceIdentification))
													{
														FileStream newDeviceXmlFile = FileSystemRepository.OpenWrite(LongPath.Combine(stDirectoryBase, "device.xml"));
														newDeviceXmlFile.Write(devicestream.ToArray(), 0, (int)devicestream.Position);

														devicestream.Close();
														newDeviceXmlFile.Close();

														// add the item to the cache
														_deviceCache.AddDevice(tmpDevDesc, curSrc);
														rd.descriptionsExternalConverter.Remove(curDescr);
														break;
													}
													else
													{
														devicestream.Position = 0; //jump back to start
														string dirPath = LongPath.GetDirectoryName(file);
														ImportDevice(devicestream, curSrc, dirPath, true, curPluginGuid, false);
													}
												}
											}
											stream.Close();
										}
									}
								}
								catch { }

								if (rd.descriptionsExternalConverter.Contains(curDescr))
								{
									if (converter is IDeviceDescriptionConverter4)
									{
										(curDescr as DeviceDescription).ExternalConverterPluginVersion = (converter as IDeviceDescriptionConverter4).GetExternalConverterPluginVersion(curDescr);
										(curDescr as DeviceDescription).ExternalConverterInvalid = true;
									}
									rd.descriptionsExternalConverter.Remove(curDescr);
								}
							}

							converter.EndReImport();
							converter.CleanUp();
						}
						catch { }
					}
					// The cache is saved once after all converters. This also re-runs the reimport
					// check on the updated descriptions.
					SaveDeviceCache();
					progCb.Finish();
				}
			}
		}

		public Guid ConverterFactoryGuid
		{
			get { return _converterFactoryGuid; }
			set { _converterFactoryGuid = value; }
		}
		#endregion

		#region Events

		/// <summary>
		/// Raises the DescriptionInstalling event. Throws the exception set by a handler.
		/// </summary>
		protected virtual void OnDescriptionInstalling(IRepositorySource src, IDeviceIdentification devId)
		{
			DeviceRepositoryCancelEventArgs args = new DeviceRepositoryCancelEventArgs(src, devId);
			if (_ehDescriptionInstalling != null)
				_ehDescriptionInstalling.Invoke(new object[] { this, args });
			if (args.Exception != null)
				throw args.Exception;
		}

		/// <summary>
		/// Raises the DescriptionInstalled event.
		/// </summary>
		protected virtual void OnDescriptionInstalled(IRepositorySource src, IDeviceIdentification devId)
		{
			DeviceRepositoryEventArgs args = new DeviceRepositoryEventArgs(src, devId);
			if (_ehDescriptionInstalled != null)
				_ehDescriptionInstalled.Invoke(new object[] { this, args });
		}

		/// <summary>
		/// Raises the DescriptionUpdating event. Throws the exception set by a handler.
		/// </summary>
		protected virtual void OnDescriptionUpdating(IRepositorySource src, IDeviceIdentification devId)
		{
			DeviceRepositoryCancelEventArgs args = new DeviceRepositoryCancelEventArgs(src, devId);
			if (_ehDescriptionUpdating != null)
				_ehDescriptionUpdating.Invoke(new object[] { this, args });
			if (args.Exception != null)
				throw args.Exception;
		}

		/// <summary>
		/// Raises the DescriptionUpdated event.
		/// </summary>
		protected virtual void OnDescriptionUpdated(IRepositorySource src, IDeviceIdentification devId)
		{
			DeviceRepositoryEventArgs args = new DeviceRepositoryEventArgs(src, devId);
			if (_ehDescriptionUpdated != null)
				_ehDescriptionUpdated.Invoke(new object[] { this, args });
		}

		/// <summary>
		/// Raises the DescriptionUninstalled event.
		/// </summary>
		protected virtual void OnDescriptionUninstalled(IRepositorySource src, IDeviceIdentification devId)
		{
			DeviceRepositoryEventArgs args = new DeviceRepositoryEventArgs(src, devId);
			if (_ehDescriptionUninstalled != null)
				_ehDescriptionUninstalled.Invoke(new object[] { this, args });
		}

		/// <summary>
		/// Raises the DescriptionUninstalling event. Throws the exception set by a handler.
		/// </summary>
		protected virtual void OnDescriptionUninstalling(IRepositorySource src, IDeviceIdentification devId)
		{
			DeviceRepositoryCancelEventArgs args = new DeviceRepositoryCancelEventArgs(src, devId);
			if (_ehDescriptionUninstalling != null)
				_ehDescriptionUninstalling.Invoke(new object[] { this, args });
			if (args.Exception != null)
				throw args.Exception;
		}

		/// <summary>
		/// Deletes the cache files and builds the device cache again.
		/// </summary>
		public void RebuildDeviceCache()
		{
			DeleteDeviceCache();
			InitializeDeviceCache();
		}

		/// <summary>
		/// Occurs when a device description is being installed to the device repository.
		/// </summary>
		public event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionInstalling
		{
			add { _ehDescriptionInstalling = WeakMulticastDelegate.CombineUnique(_ehDescriptionInstalling, value); }
			remove { _ehDescriptionInstalling = WeakMulticastDelegate.Remove(_ehDescriptionInstalling, value); }
		}

		/// <summary>
		/// Occurs when a device description was installed to the device repository.
		/// </summary>
		public event DescriptionEventHandler DescriptionInstalled
		{
			add { _ehDescriptionInstalled = WeakMulticastDelegate.CombineUnique(_ehDescriptionInstalled, value); }
			remove { _ehDescriptionInstalled = WeakMulticastDelegate.Remove(_ehDescriptionInstalled, value); }
		}

		/// <summary>
		/// fired before the device is updating 
		/// </summary>
		public event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUpdating
		{
			add { _ehDescriptionUpdating = WeakMulticastDelegate.CombineUnique(_ehDescriptionUpdating, value); }
			remove { _ehDescriptionUpdating = WeakMulticastDelegate.Remove(_ehDescriptionUpdating, value); }
		}

		/// <summary>
		/// fired after the device is updated 
		/// </summary>
		public event DescriptionEventHandler DescriptionUpdated
		{
			add { _ehDescriptionUpdated = WeakMulticastDelegate.CombineUnique(_ehDescriptionUpdated, value); }
			remove { _ehDescriptionUpdated = WeakMulticastDelegate.Remove(_ehDescriptionUpdated, value); }
		}

		/// <summary>
		/// fired after the device has been removed 
		/// </summary>
		public event DescriptionEventHandler DescriptionUninstalled
		{
			add { _ehDescriptionUninstalled = WeakMulticastDelegate.CombineUnique(_ehDescriptionUninstalled, value); }
			remove { _ehDescriptionUninstalled = WeakMulticastDelegate.Remove(_ehDescriptionUninstalled, value); }
		}

		/// <summary>
		/// fired before the device is being removed 
		/// </summary>
		public event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUninstalling
		{
			add { _ehDescriptionUninstalling = WeakMulticastDelegate.CombineUnique(_ehDescriptionUninstalling, value); }
			remove { _ehDescriptionUninstalling = WeakMulticastDelegate.Remove(_ehDescriptionUninstalling, value); }
		}

		#endregion

		internal void CheckRuntimeIdentification(DeviceDescription device)
		{
			if (device.AllowTopLevel == true)
			{
				// Devices which allow toplevel and have a runtime older than 3.4.4.0 must not reference placeholder libraries of 3.4.4.0 or higher
				System.Version versionToCheck = new Version(3, 4, 4, 0);
				ITargetSettings device_target_settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
				if (device_target_settings != null)
				{
					string sDevRuntimeVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(device_target_settings);
					System.Version devRuntimeVersion;
					if (!string.IsNullOrEmpty(sDevRuntimeVersion))
						System.Version.TryParse(sDevRuntimeVersion, out devRuntimeVersion);
					else
						System.Version.TryParse(LocalTargetSettings.RuntimeVersion.DefaultValue.ToString(), out devRuntimeVersion);
					if (devRuntimeVersion != null && devRuntimeVersion < versionToCheck)
					{
						ITargetSection librarymanagement = (device_target_settings != null && device_target_settings.Sections != null) ? device_target_settings.Sections["library-management"] : null;
						ITargetSection libraries = (librarymanagement != null && librarymanagement.SubSections != null) ? librarymanagement.SubSections["placeholder-libraries"] : null;
						if (libraries != null && libraries.Settings != null)
						{
							foreach (ITargetSetting libplaceholder in libraries.Settings)
							{
								try
								{
									string namespaceName;
									string versionString;
									string defaultString;
									if (((PELTELOR.ElreVia.LibManObject.ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(libplaceholder.DefaultValue.ToString(), out namespaceName, out versionString, out defaultString))
									{
										System.Version libVersion;
										if (System.Version.TryParse(versionString, out libVersion) && libVersion >= versionToCheck)
										{
											DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, Strings.ErrorRuntimeIdentification, string.Empty, DeviceDescriptionMessageSeverity.Warning);
											break;
										}
									}
								}
								catch { }
							}
						}
					}
				}
			}
		}

		public string GetPath(PELTELOR.ElreVia.DeviceObject.IRepositorySource location, IDeviceIdentification deviceIdentification)
		{
			return PELTELOR.ElreVia.DeviceRepository.FileSystemRepository.GetPath(location, deviceIdentification);
		}
	}


	#endregion
}
