// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemDelegate
    {
        void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider);

        bool NeedsAfterSerialize();

        void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider);

        void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider);

        object[] GetInternalInputEvents(Hashtable subelements, IVisualElem callingElem);

        object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider);

        Hashtable AfterCreatePropertyTree(Hashtable subElements, Guid guidOwningObject, Hashtable m_htObject2PropertyViewNode, IVisualElem arg3);

        bool IsSubelementActive(IVisualElem element, IVisualElem subElement);

        void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem);
    }
}
