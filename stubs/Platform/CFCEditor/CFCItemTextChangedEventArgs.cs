// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCItemTextChangedEventArgs : System.EventArgs
    {
    }
}
