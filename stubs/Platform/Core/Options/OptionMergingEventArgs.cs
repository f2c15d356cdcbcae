// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public class OptionMergingEventArgs : System.EventArgs
    {
        public OptionMergingEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0, string stName, object value)
        {
        }
        public bool Cancel { get; set; }
    }
}
