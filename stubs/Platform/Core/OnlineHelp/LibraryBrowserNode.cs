// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class LibraryBrowserNode
    {
        public LibraryBrowserNode(object arg0, System.Xml.XmlElement arg1)
        {
        }

        public LibraryBrowserNode(object arg0, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc)
        {
        }
        public void Save(System.Xml.XmlWriter writer)
        {
            throw new System.NotImplementedException();
        }
    }
}
