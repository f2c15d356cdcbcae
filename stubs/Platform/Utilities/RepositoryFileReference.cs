// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.Utilities
{
    public class RepositoryFileReference
    {
        public RepositoryFileReference(XmlReader reader, object fileTable)
        {
        }
        public string Name { get; set; }

        public IGetFileName GetFileName { get; set; }

        public object Default { get; set; }
    }
}
