/*
 * Sorts router instances in ascending InstanceNr order, with equal numbers counted as equal;
 * SINGLETON shares one stateless instance.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    class RouterInstanceNumberComparer : IComparer<CmpRouterInstance>
    {
        internal static readonly IComparer<CmpRouterInstance> SINGLETON = new RouterInstanceNumberComparer();

        public int Compare(CmpRouterInstance inst1, CmpRouterInstance inst2)
        {
            if( inst1.InstanceNr > inst2.InstanceNr) return 1;
            if (inst1.InstanceNr < inst2.InstanceNr) return -1;
            return 0;
        }
    }
}
