/*
 * Builds the topology tree from the scan items. Each station node gets one child per reported
 * port, and a station named as a port's peer is placed below that port. The tree is rooted at the
 * station that lists the controller's station name as a peer, so the layout starts at the device
 * attached to the master. Stations not reached from there become separate roots, and a shared
 * addedItems list keeps each station in a single place.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.ProfinetIO.Online;
    using PELTELOR.ElreVia.ProfinetIO.PNStructures;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class TopologyModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Four columns in the order given by TopoColumn: port and port state with icon renderers,
        /// then neighbour and neighbour port as plain labels.
        /// </summary>
        internal TopologyModel()
        {
            AddColumn(TopoRes.ColumnPort, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(TopoRes.ColumnPortState, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(TopoRes.ColumnNeighbour, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(TopoRes.ColumnNeighbourPort, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Clears the previous tree first. If no item names the controller station as a peer, the
        /// loop below places every item instead.
        /// </summary>
        internal void DisplayData(string controllerStationName, List<TopoScanItem> items)
        {
            ClearRootNodes();

            //To be able to show the topo tree like in Step7 we must find the peer station that was connected to the master.

            List<TopoScanItem> addedItems = new List<TopoScanItem>();

            TopoScanItem item = FindPeerStation(controllerStationName, items);
            if (item != null)
            {
                StationNode node = CreateStationNode(Sentinel, item, items, addedItems);

                AddRootNode(node);
            }

            // Skips items already placed in the first tree; each remaining one starts a new root
            // and may pull in its own unplaced peers.
            foreach (TopoScanItem other in items)
            {
                if (!addedItems.Contains(other))
                {
                    StationNode node = CreateStationNode(Sentinel, other, items, addedItems);
                    AddRootNode(node);
                }
            }
        }

        /// <summary>
        /// Depth-first builder. The item is marked as added before its ports are walked, so a peer
        /// that points back, as when A lists B and B lists A, is not added again and the recursion
        /// ends. Invalid items get a node with an icon but no ports.
        /// </summary>
        private StationNode CreateStationNode(ITreeTableNode parent, TopoScanItem item, List<TopoScanItem> items, List<TopoScanItem> addedItems)
        {
            PNScanInfo info = item.slave.scanInfo;
            List<PDRealData> pdData = item.pdData;

            StationNode statonNode = new StationNode(item, this, parent);

            if (info.Devdesc != null && info.Devdesc.DeviceInfo != null)
            {
                statonNode.Icon = info.Devdesc.DeviceInfo.Icon;
            }

            // Uses the generic slave image when the device description offers no icon.
            if (statonNode.Icon == null)
            {
                statonNode.Icon = Images.Slave;
            }

            addedItems.Add(item);

            if (item.valid)
            {

                foreach (PDRealData real in pdData)
                {
                    if (real.portData != null)
                    {
                        PDPortDataReal portData = real.portData;
                        PortNode portNode = new PortNode(real.portData, this, statonNode);

                        statonNode.AddChild(portNode);

                        for (int i = 0; i < portData.NumberOfPeers; i++)
                        {
                            string peerStationName = real.portData.peers[i].PeerStationName;
                            TopoScanItem foundItem = FindStation(peerStationName, items);
                            // A peer whose name matches no scanned item, or whose station is
                            // already in the tree, gets no child node.
                            if (foundItem != null && !addedItems.Contains(foundItem))
                            {
                                StationNode peerNode = CreateStationNode(portNode, foundItem, items, addedItems);
                                portNode.AddChild(peerNode);

                                addedItems.Add(foundItem);
                            }
                        }
                    }
                }
            }

            return statonNode;
        }

        /// <summary>
        /// Matches station names exactly, case included, and returns the first match, or null if
        /// none matches.
        /// </summary>
        private TopoScanItem FindStation(string peerStationName, List<TopoScanItem> items)
        {
            foreach (TopoScanItem item in items)
            {
                PNScanInfo info = item.slave.scanInfo;
                if(info.StationName == peerStationName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item with any port whose peer name equals the given name; invalid
        /// items have an empty pdData and are never chosen.
        /// </summary>
        private TopoScanItem FindPeerStation(string peerStationName, List<TopoScanItem> items)
        {
            foreach (TopoScanItem item in items)
            {
                List<PDRealData> pdData = item.pdData;
                foreach (PDRealData real in pdData)
                {
                    if (real.portData != null)
                    {
                        PDPortDataReal portData = real.portData;
                        for (int i = 0; i < portData.NumberOfPeers; i++)
                        {
                            if (real.portData.peers[i].PeerStationName == peerStationName)
                            {
                                return item;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Column indices matching the order in which the TopologyModel constructor adds its columns.
    /// </summary>
    internal class TopoColumn
    {
        public const int Port = 0;
        public const int PortState = 1;
        public const int PeerStation = 2;
        public const int PeerPort = 3;
    }

}
