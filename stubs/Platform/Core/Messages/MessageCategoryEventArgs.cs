// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class MessageCategoryEventArgs : EventArgs
    {
        public object Category { get; set; }
    }
}
