/*
 * Supplies device XML as a stream, with the namespace to read it under.
 */
using System.IO;
using System.Xml.Linq;

namespace EvreZo.Common.CustomLanguages
{
    public interface IDeviceXmlProvider
    {
        XNamespace NameSpace { get; set; }

        Stream XmlStream { get; set; }
    }
}
