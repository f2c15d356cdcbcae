// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls
{
    public class PromptEncryptionPasswordEventArgs : EventArgs
    {
        public string StreamName { get; set; }

        public object Stream { get; set; }

        /// <summary>Set by the handler; null cancels the load.</summary>
        public string Password { get; set; }
    }
}
