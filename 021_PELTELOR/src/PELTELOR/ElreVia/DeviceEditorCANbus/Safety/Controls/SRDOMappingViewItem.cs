/*
 * Shows one SRDO mapping as a child row of an SRDOViewItem, with the plain object's name, the
 * plain and inverse objects' index and subindex, and the inverse object's length. Its read-only
 * state comes from the mapping's own parent SRDO, and read-only rows draw in grey text.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls
{
    public class SRDOMappingViewItem : ExtendedListViewChildItem
    {
        private SRDOMapping _mapping;
        private SRDOViewItem _parent;

        public SRDOMappingViewItem(SRDOViewItem parent, SRDOMapping mapping)
        {
            this._parent = parent;
            this._mapping = mapping;
            Text = mapping.PlainObject.stName;
            // The index is hex without padding and the subindex is padded to two hex digits, so
            // index 0x6000, subindex 1 shows as 16#6000:16#01.
            SubItems.Add("16#" + mapping.PlainObject.uiIndex.ToString("X") + ":16#" + mapping.PlainObject.usSubIndex.ToString("X2"));
            SubItems.Add("16#" + mapping.InverseObject.uiIndex.ToString("X") + ":16#" + mapping.InverseObject.usSubIndex.ToString("X2"));
            SubItems.Add(mapping.InverseObject.uiLength.ToString());
        }

        public SRDOMapping Mapping 
        { 
            get { return _mapping; } 
        }

        public SRDOViewItem Parent
        {
            get { return _parent; }
        }

        public override bool ReadOnly {
            get {
                // Mapping objects are readonly, if the SRDO direction is readonly(aka SRDO is OUT of device EDS file)
                return _mapping.Parent.IsMappingReadOnly;
            }
        }

        public override System.Drawing.Brush GetCustomTextBrush(int iColumn)
        {
            if (this.ReadOnly) {
                return System.Drawing.SystemBrushes.GrayText;
            }
            return base.GetCustomTextBrush(iColumn);
        }
    }
}
