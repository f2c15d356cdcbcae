// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleSlotObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        PELTELOR.ElreVia.Utilities.IModuleSlotDecl Declaration { get; }

        int NumConnections { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.IModuleConnection> Modules { get; }

        string SlotId { get; }

        PELTELOR.ElreVia.Core.EModuleSlotObjFlags Flags { get; set; }

        int GetChildIndex(System.Guid gdSubObj);

        bool IsMultiSlot();

        object GetParent();

        bool HasReference(object instanceGuid);
    }
}
