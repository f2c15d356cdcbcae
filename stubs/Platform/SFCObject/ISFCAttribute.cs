// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CommonUtility.GenericValue;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCAttribute
    {
        long Id { get; }

        long IdParent { get; }

        Guid AttributeId { get; }

        IGenericValue Value { get; }
    }
}
