/*
 * Supplies the rows of a topology tree table: a StationNode per scanned station and a PortNode per
 * port of its physical device data. Each node answers GetValue by column index, and column 0
 * always holds an icon with a name. SetValue does nothing, so the table is read-only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    internal class StationNode : AbstractTreeNode, ITreeTableNode2
    {
        #region fields
        private TopoScanItem item;
        private PNScanInfo scanInfo;
        private List<PDRealData> pdData;
        internal TopoScanItem TopoScanItem
        {
            get { return item; }
            private set { item = value; }
        }

        #endregion
        #region construction
        public StationNode(TopoScanItem item, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.item = item;
            // Read once here; if the item's fields are later reassigned, the node keeps the
            // earlier references.
            this.scanInfo = item.slave.scanInfo;
            this.pdData = item.pdData;
        }
        #endregion      

        #region ITreeTableNode2 Members

        private Icon _icon;
        public Icon Icon
        {
            get
            {
                return this._icon;
            }
            set
            {
                this._icon = value;
            }
        }
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Icon must be set before the table asks for column 0, since ToBitmap is
                    // called on it.
                    return new IconLabelTreeTableViewCellData(this.Icon.ToBitmap(), scanInfo.StationName);
                case 2:
                    // Column 2 shows the no-data text for a station without physical device data;
                    // otherwise the station row leaves it empty.
                    if (pdData == null || pdData.Count == 0)
                    {
                        return TopoRes.NoData;
                    }
                    
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            
        }

        public string GetToolTipText(int nColumnIndex)
        {
            // An invalid scan item shows its error message as the tooltip in every column; a valid
            // one shows none.
            if (!this.item.valid)
                return this.item.errorMessage;
            return string.Empty;

        }

        #endregion
    }

    internal class PortNode : AbstractTreeNode
    {
        #region fields
        /// <summary>
        /// Static icons are shared by all port nodes and converted to a new bitmap on each GetValue
        /// call.
        /// </summary>
        private static Icon s_icon = Strings.SubmoduleIcon;
        private static Icon s_green = TopoRes.cycle_green;
        private static Icon s_warn = TopoRes.cycle_yellow;
        private static Icon s_grey = TopoRes.cycle_grey;
        private PDPortDataReal portData;
        #endregion

        #region construction
        public PortNode(PDPortDataReal portData, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.portData = portData;
        }
        #endregion

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(s_icon.ToBitmap(), this.portData.OwnPortName);
                case 2:
                    // The peer columns 2 and 3 stay empty when the port has no peer.
                    if (this.portData.NumberOfPeers > 0)
                    {
                        // only the first peer is shown here (occurs with media redundancy)
                        return this.portData.peers[0].PeerStationName;
                    }
                    else
                    {

                        return string.Empty;
                    }
                case 1:
                    // check only the 'A'-parts of the link state bits
                    switch ((UInt16)(this.portData.LinkState & 0xFF))
                    {
                        // The high byte is masked off, so for example LinkState 0x0105 gives 0x05
                        // and the yellow icon, and 0x0101 gives the green one. Values without a
                        // case, such as 0x03, give a cell with no image.
                        case 0x01:
                            return new IconLabelTreeTableViewCellData(s_green.ToBitmap(), string.Empty);
                        case 0x02:
                            return new IconLabelTreeTableViewCellData(s_grey.ToBitmap(), string.Empty);
                        case 0x05:
                        case 0x06:
                        case 0x07:
                            return new IconLabelTreeTableViewCellData(s_warn.ToBitmap(), string.Empty);
                        default:
                            return new IconLabelTreeTableViewCellData(null, string.Empty);
                    }
                    
                case 3:
                    if (this.portData.NumberOfPeers > 0)
                    {
                        // only the first peer is shown here (occurs with media redundancy)
                        return this.portData.peers[0].PeerPortName;
                    }
                    else
                    {
                        return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {

        }
    }
}
