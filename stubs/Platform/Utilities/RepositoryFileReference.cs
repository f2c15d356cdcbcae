// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class RepositoryFileReference
    {
        public RepositoryFileReference(System.Xml.XmlReader reader, object fileTable)
        {
        }
        public string Name { get; set; }

        public PELTELOR.ElreVia.Utilities.IGetFileName GetFileName { get; set; }

        public object Default { get; set; }
    }
}
