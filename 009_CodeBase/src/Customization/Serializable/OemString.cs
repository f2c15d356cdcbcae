/*
 * Holds one named, localized text entry, with its Language attribute reduced to a two-letter ISO
 * code as it is read.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemString
    {
        private string _language;

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Language
        {
            get { return _language; }
            set
            {
                // A full culture name such as "de-DE" is stored as "de". A name the runtime does
                // not recognize makes the setter throw.
                CultureInfo ci = new CultureInfo(value);
                _language = ci.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// Text
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
