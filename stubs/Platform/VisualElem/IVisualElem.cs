// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem
    {
        string ElementName { get; }

        string InstanceName { get; set; }

        string TypeName { get; }

        bool Repaint { get; set; }

        bool IsFrame { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNodeTree DescriptionTree { get; }

        PELTELOR.ElreVia.Core.Objects.IInputConfiguration InputConfiguration { get; }

        System.Guid OwningObjectGuid { get; set; }

        string Tooltip { get; }

        string Text { get; set; }

        System.Guid Identification { get; set; }

        PELTELOR.ElreVia.Core.IVisualFrameInfo FrameInformation { get; }

        bool Selected { get; set; }

        event PELTELOR.ElreVia.VisualElem.VisualElementChangedHandler ElementChanged;

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(string stMemberSelectedPath);

        void Update(PELTELOR.ElreVia.Core.VisualUpdateFlags languageModel);

        bool IsToUpdate(PELTELOR.ElreVia.Core.VisualUpdateFlags updateFlags);

        void MergeWithLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ISignature arg0);

        PELTELOR.ElreVia.VisualElem.IVisualElem Duplicate();

        void GetRect(ref System.Drawing.Rectangle rect, bool arg1, bool arg2);

        bool IsClickedToModify(int x, int y);

        void PaintSelection(System.Drawing.Graphics g);

        System.Windows.Forms.Cursor GetCursor(int x, int y, ref object csState);

        bool IsClicked(int x, int y);

        bool IsClickedToEdit(int x, int y, ref System.Drawing.Rectangle rect);

        void Offset(int xOffset, int yOffset);

        void UpdateChanges();

        System.Collections.ArrayList PropertiesChanged(object[] changedNodes, System.Collections.ArrayList values);

        void ModifyPoint(int nModifyPoint, int arg1, int arg2, System.Drawing.Point pElemPoint, PELTELOR.ElreVia.VisualElem.ModifyPointAction formerRemove);

        void Init(PELTELOR.ElreVia.VisualElem.IVisualElemInitData data);

        object GetPropertyRootNode();

        bool HandleMouseOnCreate(System.Windows.Forms.Control control, object mtType, int x, int y);

        void SetRect(int x, int y, int width, int height);

        void GetModifyPoint(out int nModifyPoint, out System.Drawing.Point pElemPoint);

        bool HandleMouse(PELTELOR.ElreVia.Core.Views.IVisualEditor3 arg0, object mtType, int x, int y);

        object GetPropertyNodeAsObject(object cRCIdNumber);
    }
}
