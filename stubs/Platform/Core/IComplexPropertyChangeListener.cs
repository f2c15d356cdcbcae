// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IComplexPropertyChangeListener
    {
        bool PropertyChanged(PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider, System.Guid guidOwningObject, PELTELOR.ElreVia.PropertyView.IPropertyViewNode propertyViewNode, PELTELOR.ElreVia.VisualElem.ITypeNode typeNode, long lTypeNodeId, PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, ref object currentValue);
    }
}
