using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// External / Masks
    /// </summary>
    public class OemRegularExpression : OemBaseTask
    {
        /// <summary>
        /// Maximum number of instances
        /// </summary>
        [XmlAttribute]
        public string MaximumInstances { get; set; }

        /// <summary>
        /// Regular Expression if multiple tasks
        /// </summary>
        public string Expression { get; set; }
    }
}
