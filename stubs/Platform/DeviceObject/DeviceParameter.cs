// Stand-in for the platform's device object: a parameter of a device or connector, a data element
// with an id, its IO channel kind and whether it is downloaded to the device.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{3f8e6b21-9c0a-4d57-8e2b-51a7c4d0e6f2}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceParameter : DeviceDataElement, IParameter16
    {
        [DefaultSerialization("Id")]
        public long _lId;
        [DefaultSerialization("ChannelType")]
        public int _nChannelType;
        [DefaultSerialization("Download")]
        public bool _bDownload = true;
        [DefaultSerialization("DriverSpecific")]
        public string _stDriverSpecific = string.Empty;
        [DefaultSerialization("Logical")]
        public bool _bLogical;
        [DefaultSerialization("AlwaysMapping")]
        public bool _bAlwaysMapping;
        [DefaultSerialization("IndexInDevDesc")]
        public int _nIndexInDevDesc = -1;
        [DefaultSerialization("SectionName")]
        public string _stSectionName;
        [DefaultSerialization("SectionDescription")]
        public string _stSectionDescription;

        private IParameterSection _section;

        public DeviceParameter()
        {
        }

        public DeviceParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, DeviceTypeTable types)
            : base(stName, stType, types)
        {
            _lId = lId;
            _nOnlineAccess = (int)onlineAccess;
            _nOfflineAccess = (int)offlineAccess;
            _nChannelType = (int)channelType;
        }

        public long Id
        {
            get { return _lId; }
        }

        public ChannelType ChannelType
        {
            get { return (ChannelType)_nChannelType; }
        }

        public bool Download
        {
            get { return _bDownload; }
        }

        /// <summary>
        /// The section the parameter was put in; read back from the archive by its name and
        /// description.
        /// </summary>
        public IParameterSection Section
        {
            get
            {
                if (_section == null && _stSectionName != null)
                    _section = new DeviceParameterSection(_stSectionName, _stSectionDescription);
                return _section;
            }
        }

        public void SetParameterId(long lId)
        {
            _lId = lId;
        }

        public void MoveToSection(IParameterSection section)
        {
            _section = section;
            _stSectionName = section == null ? null : section.Name;
            _stSectionDescription = section == null ? null : section.Description;
        }

        public void SetDownload(bool download)
        {
            _bDownload = download;
        }

        public int IndexInDevDesc
        {
            get { return _nIndexInDevDesc; }
        }

        public bool LogicalParameter
        {
            get { return _bLogical; }
        }

        public void SetLogicalParameter(bool bLog)
        {
            _bLogical = bLog;
        }

        public string ParamType
        {
            get { return _stType; }
        }

        public void SetUnit(IStringRef strRef)
        {
            _stUnit = DeviceStringRef.TextOf(strRef);
        }

        public bool TraceSystemRecord
        {
            get { return false; }
        }

        public string DriverSpecific
        {
            get { return _stDriverSpecific; }
            set { _stDriverSpecific = value ?? string.Empty; }
        }

        public bool AlwaysMapping
        {
            get { return _bAlwaysMapping; }
            set { _bAlwaysMapping = value; }
        }

        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.AlwaysMappingMode AlwaysMappingMode { get; set; }
    }
}
