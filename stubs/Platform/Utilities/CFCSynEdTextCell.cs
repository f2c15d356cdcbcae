// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCSynEdTextCell
    {
        public CFCSynEdTextCell(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter, object id)
        {
        }
        public bool AutoTextPrepared { get; set; }

        public long? ItemId { get; set; }

        public object Parent { get; set; }

        public void BeginEdit()
        {
            throw new System.NotImplementedException();
        }
        public void BeginEdit(char value)
        {
            throw new System.NotImplementedException();
        }
    }
}
