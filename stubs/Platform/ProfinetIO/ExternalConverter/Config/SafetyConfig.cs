// Stand-in for the PROFINET external converter's safety configuration (the XML that a safety
// device carries in its DeviceInfo.Custom), written from its callers in 025.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    [XmlType(AnonymousType = true)]
    [XmlRoot("safety_config", Namespace = "", IsNullable = false)]
    public class SafetyConfig
    {
        private List<SafetyConfigParameter> _protocolParameters = new List<SafetyConfigParameter>();
        private List<SafetyConfigParameter> _deviceParameters = new List<SafetyConfigParameter>();

        [XmlAttribute("connectorID")]
        public int ConnectorID { get; set; }

        [XmlElement(ElementName = "mapping_parameter_ids")]
        public MappingParameter MappingParameter { get; set; }

        public void AddProtocolParameter(SafetyConfigParameter param)
        {
            _protocolParameters.Add(param);
        }

        [XmlArray("protocol_parameters")]
        [XmlArrayItem("safety_config_parameter", IsNullable = false)]
        public List<SafetyConfigParameter> ProtocolParameters
        {
            get { return _protocolParameters; }
        }

        public void AddDeviceParameter(SafetyConfigParameter param)
        {
            _deviceParameters.Add(param);
        }

        [XmlArray("device_parameters")]
        [XmlArrayItem("safety_config_parameter", IsNullable = false)]
        public List<SafetyConfigParameter> DeviceParameters
        {
            get { return _deviceParameters; }
        }
    }
}
