// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject2 : PELTELOR.ElreVia.Core.Objects.IPastedObject
    {
        object SrcChildIndex { get; }

        object PastePosition { get; set; }

        System.Guid SrcParentSVNodeGuid { get; }

        System.Guid ParentSVNodeGuid { get; set; }

        PELTELOR.ElreVia.Core.Objects.IObject Object { get; }

        string Name { get; }

        System.Guid ObjectGuid { get; }

        System.Guid OldObjectGuid { get; }

        object OldParentSVNodeGuid { get; }

        void ChangeName(string stUniqueName);

        void RemoveProperty(System.Guid arg0);
    }
}
