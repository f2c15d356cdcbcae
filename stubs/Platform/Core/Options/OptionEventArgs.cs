// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Options
{
    public class OptionEventArgs : EventArgs
    {
        public OptionEventArgs(object key, string stName)
        {
        }
        public IOptionKey OptionKey { get; set; }

        public string Value { get; set; }
    }
}
