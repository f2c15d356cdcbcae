// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SymbolAccessRightsData
    {
        public SymbolAccessRightsData(object currentValue, object value)
        {
        }

        public SymbolAccessRightsData(object currentValue)
        {
        }
        public object Access { get; set; }
    }
}
