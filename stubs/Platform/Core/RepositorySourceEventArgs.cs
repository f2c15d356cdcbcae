// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceEventArgs : EventArgs
    {
        public RepositorySourceEventArgs(GenericObject2 arg0)
        {
        }
        public object RepositorySource { get; set; }
    }
}
