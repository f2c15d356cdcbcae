/*
 * Builds the list row for one SRDO and child rows for its mappings. The constructor fills the
 * text, sub-items and tooltip from the SRDO only once, so later changes to the SRDO do not show in
 * the row. ReadOnly and the grey text brush follow the SRDO's direction flag.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls
{
    public class SRDOViewItem : ExtendedListViewItem
    {
        private List<SRDOMappingViewItem> _MappingItems;
        private SRDO _srdo;

        public SRDOViewItem(SRDO srdo)
        {
            _srdo = srdo;

            Text = "16#" + _srdo.CommObjectIndex.ToString("X") + ": " + _srdo.Name;

            string tmpString = "16#" + _srdo.COBID1.ToString("X");
            string formula = string.Empty;

            // When the COB-ID formula needs calculation, the normalized formula is appended in
            // brackets after the hex value; otherwise only the hex value shows.
            if( MathFunctions.COBIDFormulaParser.NeedsCalculation(_srdo.COBID1Formula) )
            {
                // Normalize formula
                formula = MathFunctions.COBIDFormulaParser.NormalizeFormula(_srdo.COBID1Formula);

                // Append the formula after the cobid1-value
                tmpString += " (" + formula + ")";
            }

            SubItems.Add( tmpString );

            // The second COB-ID is shown without any formula.
            tmpString = "16#" + _srdo.COBID2.ToString("X");
            SubItems.Add(tmpString );

            SubItems.Add(_srdo.BitDataLength.ToString());

            ToolTipText = String.Format(Strings.SRDOToolTip, 
                "16#" + _srdo.COBID1.ToString("X"), 
                "16#" + _srdo.COBID2.ToString("X"), 
                _srdo.RefreshTime, 
                _srdo.SCT, 
                _srdo.SRVT );

            // Checked is only set here and never cleared, so a disabled SRDO leaves the default
            // check state.
            if (_srdo.Enabled)
            {
                Checked = true;
            }
            _MappingItems = new List<SRDOMappingViewItem>();

            // Adds one child item per mapping in MappingList order, and each child keeps this item
            // as its parent.
            if (_srdo.MappingList.Count > 0)
            {
                foreach (SRDOMapping sm in _srdo.MappingList)
                {
                    _MappingItems.Add(new SRDOMappingViewItem(this, sm));
                }
            }
        }

        public List<SRDOMappingViewItem> MappingItems
        {
            get { return _MappingItems; }
        }

        public override bool ReadOnly
        {
            get {
                return _srdo.IsDirectionReadonly;
            }
            // The setter passes the value to the base, but the getter always reports the SRDO's
            // direction flag instead.
            set
            {
                base.ReadOnly = value;
            }
        }

        public SRDO SRDO
        {
            get { return _srdo; }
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
