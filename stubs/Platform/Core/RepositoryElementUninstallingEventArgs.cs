// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementUninstallingEventArgs : EventArgs
    {
        public RepositoryElementUninstallingEventArgs(GenericObject2 src, IVisualElementIdentification identification)
        {
        }
        public Exception CancelException { get; set; }
    }
}
