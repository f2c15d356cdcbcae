// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCImplementationObject : IImplementationObject
    {
        /// <summary>The position id that names the implementation as a whole, not one of its items.</summary>
        long IDVOID { get; }

        ISFCSegment Root { get; }

        ISFCAttributeDescription GetAttributeDescription(Guid attributeId);

        /// <summary>The element or attribute with this id; null when there is none.</summary>
        object FindItem(long id);

        /// <summary>The element itself, or the element an attribute belongs to.</summary>
        ISFCElement GetElement(object item);
    }
}
