// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem
    {
        string ElementName { get; }

        string InstanceName { get; set; }

        string TypeName { get; }

        bool Repaint { get; set; }

        bool IsFrame { get; }

        ITypeNodeTree DescriptionTree { get; }

        IInputConfiguration InputConfiguration { get; }

        Guid OwningObjectGuid { get; set; }

        string Tooltip { get; }

        string Text { get; set; }

        Guid Identification { get; set; }

        IVisualFrameInfo FrameInformation { get; }

        bool Selected { get; set; }

        event VisualElementChangedHandler ElementChanged;

        IVisualElemMember GetVisualElemMember(string stMemberSelectedPath);

        void Update(VisualUpdateFlags languageModel);

        bool IsToUpdate(VisualUpdateFlags updateFlags);

        void MergeWithLanguageModel(ISignature arg0);

        IVisualElem Duplicate();

        void GetRect(ref Rectangle rect, bool bNormalize, bool arg2);

        bool IsClickedToModify(int x, int y);

        void PaintSelection(Graphics g);

        System.Windows.Forms.Cursor GetCursor(int x, int y, ref VisualArea.CursorState csState);

        bool IsClicked(int x, int y);

        bool IsClickedToEdit(int x, int y, ref Rectangle rect);

        void Offset(int xOffset, int yOffset);

        void UpdateChanges();

        ArrayList PropertiesChanged(object[] changedNodes, ArrayList values);

        void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction formerRemove);

        void Init(IVisualElemInitData data);

        object GetPropertyRootNode();

        bool HandleMouseOnCreate(System.Windows.Forms.Control control, MessageType mtType, int x, int y);

        void SetRect(int x, int y, int width, int height);

        void GetModifyPoint(out int nModifyPoint, out Point pElemPoint);

        bool HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y);

        object GetPropertyNodeAsObject(object cRCIdNumber);
    }
}
