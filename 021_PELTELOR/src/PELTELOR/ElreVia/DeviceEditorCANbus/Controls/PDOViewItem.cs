/*
 * Presents one PDO as a list row showing its index and name, its COB-ID in hex, and its mapped bit
 * length. The generic COB-ID text is appended when the formula parser says it needs calculation.
 * The row is read-only while either its own flag or the PDO's flag is set, and read-only rows draw
 * gray text.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    /// <summary>
    /// Top-level row for one PDO: name, COB-ID, bit length; checked while the PDO is enabled. The
    /// child items are built once from the PDO's mapping list in the constructor.
    /// </summary>
    public class PDOViewItem : ExtendedListViewItem
    {
        private readonly PDO _pdo;
        private readonly List<PDOMappingViewItem> _MappingItems = new List<PDOMappingViewItem>();

        public PDOViewItem(PDO pdo)
        {
            _pdo = pdo;
            // For example, index 0x1800 gives the text prefix '16#1800: '.
            Text = "16#" + pdo.uiPDOIndex.ToString("X") + ": " + pdo.stName;
            string stCobId = "16#" + pdo.COBID.ToString("X");
            if (MathFunctions.COBIDFormulaParser.NeedsCalculation(pdo.stGenericCobID))
                stCobId += " (" + pdo.stGenericCobID + ")";
            SubItems.Add(stCobId);
            SubItems.Add(pdo.PDOBitLength.ToString());
            Checked = pdo.Enabled;
            foreach (PDOMapping mapping in pdo.pdomapping)
                _MappingItems.Add(new PDOMappingViewItem(this, mapping));
        }

        public PDO pdo
        {
            get { return _pdo; }
        }

        public List<PDOMappingViewItem> MappingItems
        {
            get { return _MappingItems; }
        }

        public override bool ReadOnly
        {
            // The setter only changes the base flag, so a read-only PDO stays read-only whatever
            // is assigned.
            get { return base.ReadOnly || _pdo.bReadOnly; }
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
