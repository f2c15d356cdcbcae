using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.VisualEditor.VisualElemList;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    /// <summary>
    /// Factory of elements in the CFC data. [S] {23AF3BFE-722E-4b00-8992-8A8E3B6CCC08} [D] {5A9155AC-20E9-4666-ADB9-F8F5BF451E91}
    /// </summary>
    [TypeGuidAttribute("{35B39768-8F53-45ad-9733-C3B111F8ECE0}")]
    public class VisualElemListNodeItemFactory : IVisualElemListNodeItemFactory
    {
        /// <summary>
        /// Defines a method to create instances of the IVisualElemListNode which represent a OE in the Tree-Tabel-View
        /// S: {80ADE3A9-AF8F-42e5-9514-BC920F26BA87} D: {D39DB8BC-9F31-4af1-8FF1-F22CE222A22C}
        /// </summary>
        /// <returns>Created instances</returns>
        public IVisualElemListNode CreateVisualElemListNode()
        {
            // The new node has no model, parent or item. Index throws until a parent or a Model is
            // set. Item must be an IVisualElemListItem2 before GetValue or SetValue is called.
            return new VisualElemListNode();
        }

        /// <summary>
        /// Defines a method to create instances of the IVisualElemListItem which represent a OE in the Tree-Tabel-View
        /// S: {B34EDDE5-2F37-4537-8354-559F0432F34E} D: {53812F72-7A8C-421f-B79C-EF9B926DB537}
        /// </summary>
        /// <returns>Created instances</returns>
        public IVisualElemListItem CreateVisualElemListItem()
        {
            // A fresh item has empty type and name, a zero position and id, and RectangleType
            // true, so its width and height are editable.
            return new VisualElemListItem();
        }
    }
}
