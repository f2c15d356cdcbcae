namespace Iec104.Server.Bindings
{
    using System.Collections.Generic;
    using Iec104.Common;

    /// <summary>
    /// What the mappings of the IEC 104 server have in common.
    /// </summary>
    public static class Iec104ServerCommon
    {
        /// <summary>
        /// The object types a server mapping may take: every IEC 104 type, in code order.
        /// </summary>
        public static IEnumerable<int> AllServerTypes
        {
            get { return Iec104Types.AllTypes; }
        }
    }
}
