// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class GlobalTextListObject
    {
        public GlobalTextListObject()
        {
        }
        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        public void SetUsedFlag(object descriptionTextID, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAllUnusedItems()
        {
            throw new System.NotImplementedException();
        }

        public void SetAllUsedFlags(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Objects.ITextListRowAt GetTextListRowAt(int iIndex)
        {
            throw new System.NotImplementedException();
        }

        public bool ContainsText(string groupNameIndex, int arg1, out int iIndex)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveRow(int nIndex)
        {
            throw new System.NotImplementedException();
        }
    }
}
