using System.Collections.Generic;
using GenDevObj = PELTELOR.ElreVia.Composer.IGenDevDeviceObj;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    //helper class to sort the local generic devices according to device update order
    public class CompareLocalDeviceHistory
    {
        private IList<GenDevObj> m_devList;

        public CompareLocalDeviceHistory(IEnumerable<GenDevObj> devObjs)
        {
            m_devList = new List<GenDevObj>(devObjs);
        }

        public IEnumerable<GenDevObj> SortedDevices
        {
            get
            {
                return Fun.Sorted(CompareDeviceHistory, m_devList);
            }
        }
        public int CompareDeviceHistory(GenDevObj x, GenDevObj y)
        {
            // Sorts ascending by depth, so parents come before the devices under them.
            return DeviceHistory(x) - DeviceHistory(y);
        }

        //number of predecessors in the update order
        public int DeviceHistory(GenDevObj d)
        {
            //for every explicitconnector exists a generic device. This connector should be connected
            //to a device object. Due to this it should be the prent device of the local generic device object.
            if (d.Decl.ParentDeviceID != null)
            {
                // The parent is looked up only within this list, compared case-insensitively.
                var genDevParent = Fun.Find<GenDevObj>(delegate(GenDevObj dev)
                        {
                            return GenH.StrEqCI(dev.Decl.DeviceID, d.Decl.ParentDeviceID);
                        }, m_devList);

                if (genDevParent != null)
                {
                    // Each found ancestor adds one; a parent outside the list ends the count, so
                    // such a device counts as depth 0. A cycle of parent ids would recurse without
                    // end.
                    return 1 + DeviceHistory(genDevParent);
                }
            }

            return 0;
        }

    }
}
