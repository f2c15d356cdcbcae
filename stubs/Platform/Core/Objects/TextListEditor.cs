// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class TextListEditor
    {
        public Guid ObjectGuid { get; set; }

        public object ProjectHandle { get; set; }

        public ITextListObject CurrentTextList { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IModel Model { get; set; }

        public void ImportExportFromFile(string importFileName, string exportFileName, object importExportType)
        {
            throw new NotImplementedException();
        }

        public void GetObjectToModify()
        {
            throw new NotImplementedException();
        }

        public IMetaObject GetObjectToRead()
        {
            throw new NotImplementedException();
        }
    }
}
