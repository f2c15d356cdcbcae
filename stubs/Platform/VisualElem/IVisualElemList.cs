// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList : System.Collections.IEnumerable
    {
        int Count { get; }

        IVisualElem[] SelectedElements { get; }

        int SelectionCount { get; }

        IVisualElem this[int m] { get; set; }

        int FindElement(IVisualElem toDeleteElem);

        IVisualElem GetVisualElem(int i);

        void Insert(int index, IVisualElem elem);

        void Remove(IVisualElem visualElemToBeRemoved);

        int Add(IVisualElem visualElem);

        void SelectAll(bool bAll);

        void Update(VisualUpdateFlags reloadDisplayFormat);

        System.Windows.Forms.Cursor GetCursor(int x, int y, ref VisualArea.CursorState csState);

        int GetSelectionRect(ref Rectangle rect);

        bool SelectRect(ref Rectangle rectArea, bool bShift);

        int FindElement(int x, int y);

        bool Select(Control cControl, int x, int y, bool bShift, bool bCtrl);

        IVisualElem GetVisualElemToModify(int nElement);

        int FindToEdit(int x, int y, ref Rectangle rectElem);

        int FindToModify(int x, int y);

        bool IsToUpdate(VisualUpdateFlags update);

        void PaintSelection(Graphics grfx);

        void OffsetSelection(int xOff, int yOff);
    }
}
