// Stand-in for the platform's device repository (part 028 holds the real one): the system
// repository is the folder Devices in the component manager's root folder; a device description
// imported into it is stored under TYPE\ID\VERSION\ as its description file names them. Serves
// IDeviceRepository (to IDeviceRepository3) where no part's system instance does.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{e8aa504e-0c14-40e3-901f-989be936d493}")]
    public class FolderDeviceRepository : IDeviceRepository3
    {
        // Descriptions are not installed, updated or removed apart from an import, so these are
        // never raised.
        public event DescriptionEventHandler DescriptionUpdated;

        public event DescriptionEventHandler DescriptionInstalled;

        public event DescriptionEventHandler DescriptionUninstalled;

        class DeviceIdentification : IDeviceIdentification
        {
            public int Type { get; set; }

            public string Id { get; set; }

            public string Version { get; set; }
        }

        public static string SystemFolder
        {
            get { return Path.Combine(ComponentManager.Singleton.RootFolder, "Devices"); }
        }

        static string Escape(string stName)
        {
            return new string(stName.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c).ToArray());
        }

        /// <summary>
        /// Reads the identification (an element DeviceIdentification with Type, Id and Version) from
        /// the description file and copies the file into the system repository. Other sources are
        /// not known to the stand-in.
        /// </summary>
        public IDeviceIdentification ImportDevice(string stFile, object src)
        {
            using (FileStream stream = File.OpenRead(stFile))
                return ImportDevice(stream, src, Path.GetFileName(stFile));
        }

        /// <summary>
        /// Stores a description read from the stream in the system repository under the file name
        /// given (a name without an extension gets ".devdesc.xml").
        /// </summary>
        public IDeviceIdentification ImportDevice(Stream stream, object src, string stFileName)
        {
            if (src != null && src != SystemSource)
                throw new NotSupportedException("The device repository stand-in imports into the system repository only.");
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            XElement element = XDocument.Load(copy).Descendants().FirstOrDefault(e => e.Name.LocalName == "DeviceIdentification");
            if (element == null)
                throw new FormatException("The description " + stFileName + " holds no device identification.");
            Func<string, string> child = name => element.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value.Trim()).FirstOrDefault();
            var ident = new DeviceIdentification { Type = int.Parse(child("Type")), Id = child("Id"), Version = child("Version") };
            string stFolder = Path.Combine(SystemFolder, ident.Type.ToString(), Escape(ident.Id), Escape(ident.Version));
            Directory.CreateDirectory(stFolder);
            string stName = Path.GetFileName(stFileName ?? string.Empty);
            if (string.IsNullOrEmpty(stName))
                stName = "device";
            if (!stName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                stName += ".devdesc.xml";
            File.WriteAllBytes(Path.Combine(stFolder, stName), copy.ToArray());
            return ident;
        }

        class RepositorySource : IRepositorySource
        {
        }

        static readonly RepositorySource SystemSource = new RepositorySource();

        class SourceCollection : IRepositorySourceCollection
        {
            public object this[int nIndex]
            {
                get { return new object[] { SystemSource }[nIndex]; }
            }

            public int Count
            {
                get { return 1; }
            }

            public void RemoveRepositorySource(object src, bool bDestroy)
            {
                throw new NotSupportedException();
            }

            public void AddRepositorySource(string stName, string stVisuRepository, bool bInternal)
            {
                throw new NotSupportedException();
            }

            public void MoveRepositorySource(object src, int nIndex)
            {
                throw new NotSupportedException();
            }

            public System.Collections.Generic.IEnumerator<object> GetEnumerator()
            {
                yield return SystemSource;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// The system repository alone.
        /// </summary>
        public IRepositorySourceCollection Sources
        {
            get { return new SourceCollection(); }
        }

        public IDeviceDescription GetDevice(IDeviceIdentification devId)
        {
            throw new NotImplementedException();
        }

        public IDeviceCollection GetAllDevices()
        {
            throw new NotImplementedException();
        }

        public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
        {
            throw new NotImplementedException();
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string devdescID, string deviceVersion)
        {
            throw new NotImplementedException();
        }

        public IDeviceCollection GetAllDevices(object deviceIdentification)
        {
            throw new NotImplementedException();
        }

        public void RemoveDevice(IDeviceIdentification device, object src)
        {
            throw new NotImplementedException();
        }

        public IDeviceDescription GetDevice(IDeviceIdentification device, out object source)
        {
            throw new NotImplementedException();
        }

        public IRepositorySourceCollection2 SourceList
        {
            get { throw new NotImplementedException(); }
        }

        public IDeviceFamily GetDeviceFamily(string stDeviceFamily)
        {
            throw new NotImplementedException();
        }

        public IDeviceCategory GetDeviceCategory(object typeGuid)
        {
            throw new NotImplementedException();
        }
    }
}
