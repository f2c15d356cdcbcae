// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class GlobalTextListObject
    {
        public GlobalTextListObject()
        {
        }
        public IMetaObject MetaObject { get; set; }

        public void SetUsedFlag(object descriptionTextID, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void RemoveAllUnusedItems()
        {
            throw new NotImplementedException();
        }

        public void SetAllUsedFlags(bool arg0)
        {
            throw new NotImplementedException();
        }

        public ITextListRowAt GetTextListRowAt(int iIndex)
        {
            throw new NotImplementedException();
        }

        public bool ContainsText(string groupNameIndex, int arg1, out int iIndex)
        {
            throw new NotImplementedException();
        }

        public void RemoveRow(int nIndex)
        {
            throw new NotImplementedException();
        }
    }
}
