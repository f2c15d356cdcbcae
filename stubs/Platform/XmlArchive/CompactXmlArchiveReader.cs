// Stand-in for the platform's compact XML archive reader: reads what the compact XML archive writer
// wrote.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.XmlArchive
{
    [TypeGuid("{6F129F88-6420-403f-B776-7752427BD61F}")]
    public class CompactXmlArchiveReader : XmlArchiveReader
    {
    }
}
