// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemDelegate
    {
        void AfterSerialize(PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        bool NeedsAfterSerialize();

        void AfterDeserialize(PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        void AfterCreate(PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        PELTELOR.ElreVia.Core.Objects.IInputEvent[] GetInternalInputEvents(System.Collections.Hashtable subelements, PELTELOR.ElreVia.VisualElem.IVisualElem callingElem);

        object GetAdditionalData(object whichData, PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        Hashtable AfterCreatePropertyTree(Hashtable subElements, Guid guidOwningObject, Hashtable m_htObject2PropertyViewNode, IVisualElem arg3);

        bool IsSubelementActive(IVisualElem element, IVisualElem subElement);

        void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem);
    }
}
