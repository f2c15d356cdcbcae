// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IVisualElem>
    {
        int Count { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElem[] SelectedElements { get; }

        int SelectionCount { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElem this[int m] { get; set; }

        int FindElement(PELTELOR.ElreVia.VisualElem.IVisualElem toDeleteElem);

        PELTELOR.ElreVia.VisualElem.IVisualElem GetVisualElem(int i);

        void Insert(int index, PELTELOR.ElreVia.VisualElem.IVisualElem elem);

        void Remove(PELTELOR.ElreVia.VisualElem.IVisualElem visualElemToBeRemoved);

        int Add(PELTELOR.ElreVia.VisualElem.IVisualElem visualElem);

        void SelectAll(bool bAll);

        void Update(PELTELOR.ElreVia.Core.VisualUpdateFlags reloadDisplayFormat);

        System.Windows.Forms.Cursor GetCursor(int x, int y, ref object csState);

        int GetSelectionRect(ref System.Drawing.Rectangle rect);

        bool SelectRect(ref System.Drawing.Rectangle rectArea, bool bShift);

        int FindElement(int x, int y);

        bool Select(System.Windows.Forms.Control cControl, int x, int y, bool bShift, bool bCtrl);

        PELTELOR.ElreVia.VisualElem.IVisualElem GetVisualElemToModify(int nElement);

        int FindToEdit(int x, int y, ref System.Drawing.Rectangle rectElem);

        int FindToModify(int x, int y);

        bool IsToUpdate(PELTELOR.ElreVia.Core.VisualUpdateFlags update);

        void PaintSelection(System.Drawing.Graphics grfx);

        void OffsetSelection(int xOff, int yOff);
    }
}
