// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemDelegate
    {
        void AfterSerialize(PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        bool NeedsAfterSerialize();

        void AfterDeserialize(PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        void AfterCreate(PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        object[] GetInternalInputEvents(System.Collections.Hashtable subelements, PELTELOR.ElreVia.VisualElem.IVisualElem callingElem);

        object GetAdditionalData(object whichData, PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider);

        System.Collections.Hashtable AfterCreatePropertyTree(System.Collections.Hashtable subElements, System.Guid guidOwningObject, System.Collections.Hashtable m_htObject2PropertyViewNode, PELTELOR.ElreVia.VisualElem.IVisualElem arg3);

        bool IsSubelementActive(PELTELOR.ElreVia.VisualElem.IVisualElem element, PELTELOR.ElreVia.VisualElem.IVisualElem subElement);

        void BeforeGetSubElements(System.Collections.Hashtable subelements, PELTELOR.ElreVia.VisualElem.IVisualElem callingElem);
    }
}
