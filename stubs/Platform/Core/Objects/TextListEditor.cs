// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class TextListEditor
    {
        public System.Guid ObjectGuid { get; set; }

        public object ProjectHandle { get; set; }

        public PELTELOR.ElreVia.TextList.ITextListObject CurrentTextList { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IModel Model { get; set; }

        public void ImportExportFromFile(string importFileName, string exportFileName, object importExportType)
        {
            throw new System.NotImplementedException();
        }

        public void GetObjectToModify()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead()
        {
            throw new System.NotImplementedException();
        }
    }
}
