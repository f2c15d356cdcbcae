// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.Core
{
    public interface IXmlSnippet
    {
        void AppendXmlSnippet(XmlTextWriter xmlwriter);
    }
}
