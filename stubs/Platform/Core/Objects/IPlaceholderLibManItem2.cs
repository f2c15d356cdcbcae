// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPlaceholderLibManItem2 : IPlaceholderLibManItem
    {

        Guid ResolverGuid { get; set; }
    }
}
