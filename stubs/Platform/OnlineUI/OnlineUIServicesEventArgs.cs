// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineUI
{
    public class OnlineUIServicesEventArgs : System.EventArgs
    {
        public System.Guid OnlineApplicationGuid { get; set; }
    }
}
