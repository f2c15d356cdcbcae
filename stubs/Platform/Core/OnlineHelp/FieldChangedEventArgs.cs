// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class FieldChangedEventArgs : System.EventArgs
    {
    }
}
