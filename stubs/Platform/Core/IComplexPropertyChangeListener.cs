// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IComplexPropertyChangeListener
    {
        bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue);
    }
}
