// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class RemoveControlpointAction
    {
        public RemoveControlpointAction(object host, ICFCRoutingImplementationObject impl, IRoutingTable routingTable, IEnumerable<long> connectionIds, Point pointGrid)
        {
        }
    }
}
