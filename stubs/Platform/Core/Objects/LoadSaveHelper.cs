// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class LoadSaveHelper
    {
        public static object LoadObject(AuthFileStream source)
        {
            throw new NotImplementedException();
        }

        public static void SaveObject(PersistantTextsTable persistantTextsTable, AuthFileStream source)
        {
            throw new NotImplementedException();
        }
    }
}
