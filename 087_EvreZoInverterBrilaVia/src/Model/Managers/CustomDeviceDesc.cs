namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.XPath;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// A lightweight description used for listing; most members throw when read, so it must not be
    /// passed where a full description is expected.
    /// </summary>
    public class CustomDeviceDesc : IDeviceDescription
    {
        public IDeviceIdentification DeviceIdentification { get; private set; }
        public IDeviceInfo DeviceInfo { get; private set; }

        public bool AllowTopLevel
        {
            get { throw new NotImplementedException(); }
        }

        public IDeviceAttributesCollection Attributes
        {
            get { throw new NotImplementedException(); }
        }

        public IConnectorCollection Connectors
        {
            get { throw new NotImplementedException(); }
        }

        public string CurrentDeviceText
        {
            // Empty text for devices that are not current keeps the list's column blank.
            get { return this.IsCurrentDevice ? "Current Project Device" : string.Empty; }
        }

        public ICustomItemList CustomItems
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns the device parameter set of the device
        /// </summary>
        public IParameterSet DeviceParameterSet
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns the name of the XML file the device is read from
        /// </summary>
        public string DeviceSourceFile { get; private set; }

        public IRepositoryFileReferenceCollection FileReferences
        {
            get { throw new NotImplementedException(); }
        }

        public bool HideInCatalogue
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsCurrentDevice { get; set; }

        /// <summary>
        /// This overload leaves DeviceSourceFile null.
        /// </summary>
        public CustomDeviceDesc(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo, bool isCurrentDevice)
        {
            this.DeviceIdentification = deviceIdentification;
            this.DeviceInfo = deviceInfo;
            this.IsCurrentDevice = isCurrentDevice;
        }

        public CustomDeviceDesc(IRepositorySource repoSource, IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo, bool isCurrentDevice)
        {
            //This is just the path the data is stored in device is the actual database file but seems to just be an xml file.
            Uri fileUri = new Uri(repoSource.LocationUrl);
            // Builds a path of the form location\Type\Id\Version\device.xml; the file is not
            // checked for existence.
            this.DeviceSourceFile = fileUri.LocalPath
                                    + @"\" + deviceIdentification.Type.ToString()
                                    + @"\" + deviceIdentification.Id
                                    + @"\" + deviceIdentification.Version
                                    + @"\device.xml";

            this.DeviceIdentification = deviceIdentification;
            this.DeviceInfo = deviceInfo;
            this.IsCurrentDevice = isCurrentDevice;
        }

        public XPathNavigator GetExtendedSettings(string name, string namespaceUri)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return DeviceInfo.Name + @" : " + DeviceIdentification.Version;
        }
    }

    /// <summary>
    /// Orders devices by version, parsed as a System.Version when possible.
    /// </summary>
    internal class DeviceDescComparer : IComparer<IDeviceDescription>
    {
        public int Compare(IDeviceDescription x, IDeviceDescription y)
        {
            //Simpliest option would be to compare the Version as a string
            //rather than converting to version first but means that version 1.10.0 would be less than 1.3.1.
            //Can't make any guarantees about what someone will use for the version although hopefully
            //they'll use something sensible
            try
            {
                // Parsing throws for text such as "1.0a" or a single number, so both values then
                // fall back to the string comparison below.
                System.Version xVersion = System.Version.Parse(x.DeviceIdentification.Version);
                System.Version yVersion = System.Version.Parse(y.DeviceIdentification.Version);
                return xVersion.CompareTo(yVersion);
            }
            catch
            { //Version format could be anything but will compare as a string in this case which is okay
                // The string fallback uses the reverse order of the parsed comparison, and the
                // culture-aware CompareTo applies.
                return (y.DeviceIdentification.Version.CompareTo(x.DeviceIdentification.Version));
            }
        }
    }
}
