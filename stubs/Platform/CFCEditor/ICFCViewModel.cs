// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCViewModel
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory> InputAssistantCategories { get; }

        void Connect(long sourcePinId, long destinationPinId);

        void MoveConnectionLine(System.Drawing.Point pointCanvasFrom, System.Drawing.Point pointCanvasTo);

        void RemoveControlPoint(System.Drawing.Point pointCanvas);

        void CreateControlPoint(System.Drawing.Point pointCanvas);

        void Ungroup(System.Guid groupId);

        void Group(long[] itemIds);

        void SetExecutionOrder(long itemId, int newOrder);

        void SendToBack(long[] itemIds);

        void SendToFront(long[] itemIds);

        void MoveDown(long[] itemIds);

        void MoveUp(long[] itemIds);

        void UnlockConnections(long[] connectionIds);

        void ChangeParameter(long parameterId, string newValue);

        void SetResetRef(long itemId, PELTELOR.ElreVia.CFCObject.SetResetRef setResetRef);

        void EnEno(long[] itemIds);

        void Negate(long[] itemIds);

        void Move(long[] itemIds, System.Drawing.Point offset);

        void AddPinToComplexElement(long elementId, int index, PELTELOR.ElreVia.CFCObject.PinDirection direction);

        void TopologicalInsert(PELTELOR.ElreVia.CFCObject.ICFCItem item, bool alwaysAssignNewIds);

        void Insert(PELTELOR.ElreVia.CFCObject.ICFCItem item, int index, bool alwaysAssignNewIds);

        long? Create(PELTELOR.ElreVia.CFCObject.ItemType type, System.Drawing.Point pointCanvas, out PELTELOR.ElreVia.CFCObject.ICFCText primaryText);

        void RemovePinFromComplexElement(long elementId, int index, bool input);

        void Remove(long[] itemIds, bool autoRemoveConnectedItems);

        void ChangeText(long boxId, int index, bool input, string newText, bool newModifiable);

        void ChangeText(long boxId, bool instance, string newText, bool newModifiable);

        void ChangeText(long itemId, string newText, bool newModifiable);

        PELTELOR.ElreVia.Controls.Controls.IGfxCell GetCellForItem(long itemId);
    }
}
