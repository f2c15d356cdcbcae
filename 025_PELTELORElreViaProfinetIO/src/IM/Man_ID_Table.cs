using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    // The manufacturer id table (Man_ID_Table.xml): the classes its reader deserializes, in the
    // manner of the other document classes of this folder.

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/Document")]
    [XmlRoot("Man_ID_Table", Namespace = "http://www.profibus.com/Document", IsNullable = false)]
    public class Man_ID_Table
    {
        /// <remarks/>
        [XmlElement("Manufacturer")]
        public ManufacturerT[] Manufacturer { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/Document")]
    public class ManufacturerT
    {
        /// <remarks/>
        public ManufacturerInfoT ManufacturerInfo { get; set; }

        /// <remarks/>
        public IM_InfoT IM_Info { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string ID { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/Document")]
    public class ManufacturerInfoT
    {
        /// <remarks/>
        [XmlElement("ManufacturerName")]
        public ManufacturerNameT[] ManufacturerName { get; set; }

        /// <remarks/>
        [XmlElement("Info")]
        public ManufacturerInfoTInfo[] Info { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/Document")]
    public class ManufacturerNameT
    {
        /// <remarks/>
        [XmlText]
        public string[] Text { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string lang { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/Document")]
    public class ManufacturerInfoTInfo
    {
        /// <remarks/>
        [XmlElement(DataType = "anyURI")]
        public string URI { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string Tag { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string lang { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/Document")]
    public class IM_InfoT
    {
        /// <remarks/>
        [XmlElement("IM_Root")]
        public IM_InfoTIM_Root[] IM_Root { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/Document")]
    public class IM_InfoTIM_Root
    {
        /// <remarks/>
        [XmlElement(DataType = "anyURI")]
        public string URI { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string lang { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/Document", IncludeInSchema = false)]
    public enum ItemsChoiceType3
    {
        /// <remarks/>
        PathElement,
        /// <remarks/>
        PathSeparator,
        /// <remarks/>
        QueryElement,
        /// <remarks/>
        allocator,
        /// <remarks/>
        paramseparator,
        /// <remarks/>
        urlseparator,
    }
}
