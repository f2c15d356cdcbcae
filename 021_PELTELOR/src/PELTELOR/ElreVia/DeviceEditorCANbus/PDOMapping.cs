/*
 * Three non-generic comparers order CANopen object dictionary entries by their numeric index, each
 * returning -1, 0 or 1. SDOSelectNodeComparer compares tree nodes by the index of the ODObject
 * they wrap. SDOComparer compares ODObject entries by index, then by subindex. SDOArrayComparer
 * compares ArrayLists by the index of their first element only.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class SDOSelectNodeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            SDOSelectNode itemX = (SDOSelectNode)x;
            SDOSelectNode itemY = (SDOSelectNode)y;

            // A null on either side counts as equal to everything, so a sort that meets a null
            // does not throw here.
            if (itemX == null || itemY == null) return 0;

            // Only the index is compared, so nodes with the same index but different subindexes
            // count as equal.
            if (itemX.ItemData.uiIndex == itemY.ItemData.uiIndex)
                return 0;

            if (itemX.ItemData.uiIndex < itemY.ItemData.uiIndex)
                return -1;

            return 1;
        }
    }

    internal class SDOComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            ODObject itemX = (ODObject)x;
            ODObject itemY = (ODObject)y;

            if (itemX == null || itemY == null) return 0;

            // compare the Index
            if (itemX.uiIndex == itemY.uiIndex)
            {
                // compare the SubIndex
                if (itemX.usSubIndex == itemY.usSubIndex)
                    return 0;

                if (itemX.usSubIndex < itemY.usSubIndex)
                    return -1;

                return 1;
            }
            
            if (itemX.uiIndex < itemY.uiIndex)
                return -1;

            return 1;
        }
    }

    internal class SDOArrayComparer : IComparer
    {
        private SDOComparer comp = new SDOComparer();
        public int Compare(object x, object y)
        {
            // Each list must hold at least one element, and its first element must be an ODObject.
            // For example, lists starting with indexes 0x1400 and 0x1600 compare as -1.
            ArrayList listX = (ArrayList)x;
            ArrayList listY = (ArrayList)y;

            //compare the first items in the x and y array lists
            ODObject itemX = (ODObject)listX[0];
            ODObject itemY = (ODObject)listY[0];

            if(itemX.uiIndex == itemY.uiIndex)
                return 0;
            
            if (itemX.uiIndex < itemY.uiIndex)
                return -1;

            return 1;
        }
    }
}
