// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EntryTypeDataType
    {
        public EntryTypeDataType()
        {
        }
        public string Value { get; set; }
    }
}
