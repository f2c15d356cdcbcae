/*
 * Shows one PDO mapping entry as a child row under its PDO: name, object as 16#index:16#subindex
 * in hex, and bit length. For example, index 0x6000, subindex 1 and length 8 give "16#6000:16#01"
 * and "8". The row is read-only, and drawn in gray text, when it is set so or when the parent
 * PDO's mapping is read-only; the setter only changes the row's own flag.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    /// <summary>
    /// Child row for one mapping entry of a PDOViewItem: name, object (index:subindex), bit length.
    /// </summary>
    public class PDOMappingViewItem : ExtendedListViewChildItem
    {
        private readonly PDOViewItem _parent;
        private readonly PDOMapping _mapping;

        public PDOMappingViewItem(PDOViewItem parent, PDOMapping mapping)
        {
            _parent = parent;
            _mapping = mapping;
            Text = mapping.stName;
            SubItems.Add("16#" + mapping.uiIndex.ToString("X") + ":16#" + mapping.usSubIndex.ToString("X2"));
            SubItems.Add(mapping.uiLength.ToString());
        }

        public PDOMapping Mapping
        {
            get { return _mapping; }
        }

        public PDOViewItem Parent
        {
            get { return _parent; }
        }

        public override bool ReadOnly
        {
            get { return base.ReadOnly || _parent.pdo.IsPDOMappingReadonly; }
            set { base.ReadOnly = value; }
        }

        public override System.Drawing.Brush GetCustomTextBrush(int iColumn)
        {
            if (this.ReadOnly)
                return System.Drawing.SystemBrushes.GrayText;
            return base.GetCustomTextBrush(iColumn);
        }
    }
}
