// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class RepositoryIconLabelTreeTableViewRenderer
    {
        public RepositoryIconLabelTreeTableViewRenderer(Action arg0, bool arg1)
        {
        }
    }
}
