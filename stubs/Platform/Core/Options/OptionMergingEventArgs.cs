// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Options
{
    public class OptionMergingEventArgs : OptionEventArgs
    {
        public OptionMergingEventArgs(IOptionKey key, string stValue, object data)
            : base(key, stValue)
        {
            Data = data;
        }

        /// <summary>The value about to be merged.</summary>
        public object Data { get; set; }

        /// <summary>Set to skip this value.</summary>
        public bool Cancel { get; set; }
    }
}
