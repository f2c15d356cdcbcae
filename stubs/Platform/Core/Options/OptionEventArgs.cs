// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Options
{
    public class OptionEventArgs : EventArgs
    {
        public OptionEventArgs(IOptionKey key, string stValue)
        {
            OptionKey = key;
            Value = stValue;
        }

        /// <summary>The key whose value (or, when Value is null, whose values) changed.</summary>
        public IOptionKey OptionKey { get; private set; }

        /// <summary>The name of the value, or null when the notice is for the whole key.</summary>
        public string Value { get; private set; }
    }
}
