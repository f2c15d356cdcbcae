// Stand-in for the platform (declared from what its callers use).
using System;
using System.Xml;

namespace PELTELOR.ElreVia.Utilities
{
    public class RepositoryFileReferenceCollection
    {
        public RepositoryFileReferenceCollection()
        {
        }

        public RepositoryFileReferenceCollection(XmlReader reader, object fileTable)
        {
        }
        public object GetFileRef(string stKey)
        {
            throw new NotImplementedException();
        }
    }
}
