// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IObjectComparer
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}
