// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CreateControlpointAction
    {
        public CreateControlpointAction(object host, ICFCRoutingImplementationObject impl, IEnumerable<long> linesIndices, Point gridPos)
        {
        }
    }
}
