// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public class OptionEventArgs : System.EventArgs
    {
        public OptionEventArgs(object key, string stName)
        {
        }
        public PELTELOR.ElreVia.Core.Options.IOptionKey OptionKey { get; set; }

        public string Value { get; set; }
    }
}
