// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PersistantTextsTable
    {
        public PersistantTextsTable()
        {
        }
        public void FillTable()
        {
            throw new NotImplementedException();
        }

        public void AddReference(object displayName, int handle, Guid objId)
        {
            throw new NotImplementedException();
        }
    }
}
