// Stand-in for the platform's compact XML archive writer (the format an export file embeds): writes
// the archive of the XML archive writer, without an XML declaration, so that it can stand inside
// the export file's elements.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.XmlArchive
{
    [TypeGuid("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}")]
    public class CompactXmlArchiveWriter : XmlArchiveWriter
    {
        protected override bool OmitXmlDeclaration
        {
            get { return true; }
        }
    }
}
