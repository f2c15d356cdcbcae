/*
 * Identifies a tree node by device guid, slot, subslot and position, and supplies one shared
 * equality comparer so NodeIDs can key hash-based collections by value.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.Data;
using Controls = PELTELOR.ElreVia.Controls;
using DeviceObject = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class NodeID
	{
		private static NodeIDComparer _comparer = new NodeIDComparer();

		internal Guid guid;
		internal ushort slot;
		internal ushort subslot;
		internal long posId;
		
		public NodeID()
		{}

		internal bool IsEqual(NodeID nodeID)
		{
			return (slot == nodeID.slot) && (subslot == nodeID.subslot) && (posId == nodeID.posId) && (guid == nodeID.guid);
		}

		internal static NodeIDComparer Comparer
		{
			get { return _comparer; }
		}

		internal class NodeIDComparer : EqualityComparer<NodeID>
		{
			public override bool Equals(NodeID x, NodeID y)
			{
				return x.IsEqual(y);
			}

			public override int GetHashCode(NodeID nodeID)
			{
				// Adds weighted fields to the guid hash; for example, slot 1 and subslot 2 add
				// 25731 + 262 = 25993. Only the low 32 bits of posId count, and equal IDs hash
				// equally because Equals compares the same four fields.
				int hash = nodeID.guid.GetHashCode();

				hash += nodeID.slot * 25731;
				hash += nodeID.subslot * 131;
				hash += (int)(nodeID.posId & 0xFFFFFFFF) * 17;

				return hash;
			}
		}
	}
}
