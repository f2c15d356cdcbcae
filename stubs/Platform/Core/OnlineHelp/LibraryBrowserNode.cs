// Stand-in for the platform (declared from what its callers use).
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class LibraryBrowserNode
    {
        public LibraryBrowserNode(object arg0, XmlElement arg1)
        {
        }

        public LibraryBrowserNode(object arg0, IMetaObjectStub metaObjectStub, IPreCompileContext pcc)
        {
        }
        public void Save(XmlWriter writer)
        {
            throw new NotImplementedException();
        }
    }
}
