// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCViewModel
    {
        IEnumerable<IInputAssistantCategory> InputAssistantCategories { get; }

        void Connect(long sourcePinId, long destinationPinId);

        void MoveConnectionLine(Point pointCanvasFrom, Point pointCanvasTo);

        void RemoveControlPoint(Point pointCanvas);

        void CreateControlPoint(Point pointCanvas);

        void Ungroup(Guid groupId);

        void Group(long[] itemIds);

        void SetExecutionOrder(long itemId, int newOrder);

        void SendToBack(long[] itemIds);

        void SendToFront(long[] itemIds);

        void MoveDown(long[] itemIds);

        void MoveUp(long[] itemIds);

        void UnlockConnections(long[] connectionIds);

        void ChangeParameter(long parameterId, string newValue);

        void SetResetRef(long itemId, SetResetRef setResetRef);

        void EnEno(long[] itemIds);

        void Negate(long[] itemIds);

        void Move(long[] itemIds, Point offset);

        void AddPinToComplexElement(long elementId, int index, PinDirection direction);

        void TopologicalInsert(ICFCItem item, bool alwaysAssignNewIds);

        void Insert(ICFCItem item, int index, bool alwaysAssignNewIds);

        long? Create(ItemType type, Point pointCanvas, out ICFCText primaryText);

        void RemovePinFromComplexElement(long elementId, int index, bool input);

        void Remove(long[] itemIds, bool autoRemoveConnectedItems);

        void ChangeText(long boxId, int index, bool input, string newText, bool newModifiable);

        void ChangeText(long boxId, bool instance, string newText, bool newModifiable);

        void ChangeText(long itemId, string newText, bool newModifiable);

        IGfxCell GetCellForItem(long itemId);
    }
}
