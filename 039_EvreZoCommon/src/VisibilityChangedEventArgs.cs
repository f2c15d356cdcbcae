using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common
{
    /// <summary>
    /// Provide Information about Visibility change
    /// </summary>
    public class VisibilityChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Identifier
        /// </summary>
        public long? Identifier { get; set; }

    }
}
