// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DataSourceStateEventArgs : System.EventArgs
    {
        public System.Guid ObjectGuid { get; set; }

        public object ProjectHandle { get; set; }
    }
}
