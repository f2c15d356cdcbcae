// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCAttributeFactory
    {
        ISFCAttributeCategory[] CreateCategories();

        ISFCAttributeDescription[] CreateAttributeDescriptions();

        ISFCAttribute[] CreateAttributes(Type type);
    }
}
