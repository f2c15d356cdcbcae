// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Options
{
    public class OptionMergingEventArgs : EventArgs
    {
        public OptionMergingEventArgs(GenericObject2 arg0, string stName, object value)
        {
        }
        public bool Cancel { get; set; }
    }
}
