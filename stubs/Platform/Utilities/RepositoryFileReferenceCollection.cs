// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class RepositoryFileReferenceCollection
    {
        public RepositoryFileReferenceCollection()
        {
        }

        public RepositoryFileReferenceCollection(System.Xml.XmlReader reader, object fileTable)
        {
        }
        public object GetFileRef(string stKey)
        {
            throw new System.NotImplementedException();
        }
    }
}
