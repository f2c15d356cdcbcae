// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class MailboxCmdType
    {
        public MailboxCmdType()
        {
        }
        public Array Data { get; set; }

        public int Timeout { get; set; }

        public string Comment { get; set; }

        public object[] Transition { get; set; }

        public bool Fixed { get; set; }
    }
}
