/*
 * Module entry: text value plus a LabelName key for a localized label.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemWizardModule
    {
        private string _labelName;

        [XmlAttribute]
        public string LabelName
        {
            get { return _labelName; }
            set
            {
                _labelName = value;
            }
        }

        /// <summary>
        /// Looked up through Oem.GetString on every read; null if no string has that name.
        /// </summary>
        public string LabelValue
        {
            get { return Oem.GetString(_labelName); }
        }

        [XmlText]
        public string Value { get; set; }
    }
}
