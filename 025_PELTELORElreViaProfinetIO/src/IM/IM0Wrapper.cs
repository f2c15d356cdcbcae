/*
 * Exposes an IM0 structure to a property grid as read-only, formatted properties. The raw
 * structure stays reachable through Im0, but Browsable(false) hides it from the grid.
 */
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>
    /// Wraps the structure IM0 so that it can be displayed in a property grid.
    /// </summary>
    internal class IM0Wrapper
    {
        /// <summary>
        /// The wrapped structure.
        /// </summary>
        IM0 im0;
        [Browsable(false)]
        internal IM0 Im0 { get { return im0; } }

        /// <summary>
        /// Initializes the wrapper with the wrapped structure
        /// </summary>
        internal IM0Wrapper(IM0 im0)
        {
            this.im0 = im0;
        }

        public ushort VendorID
        {
            // The vendor ID is stored as two parts combined high-first: high 1 and low 42 give
            // 1*256+42 = 298.
            get { return (ushort)(Im0.VendorIDHigh * 256 + Im0.VendorIDLow); }
        }

        public string OrderID
        {
            get { return Im0.OrderID; }
        }

        public string IM_Serial_Number
        {
            get { return Im0.IM_Serial_Number; }
        }

        public UInt16 IM_Hardware_Revision
        {
            get { return Im0.IM_Hardware_Revision; }
        }

        public string IM_Software_Revision
        {
            get
            {
                // Formatted as the prefix followed by three dotted numbers, so prefix V with 2, 1
                // and 0 shows "V 2.1.0".
                IM_Software_Revision i = Im0.IM_Software_Revision;
                return string.Format("{0} {1}.{2}.{3}",
                    i.SWRevisionPrefix, i.IM_SWRevision_Functional_Enhancement,
                    i.IM_SWRevision_Bug_Fix, i.IM_SWRevision_Internal_Change);
            }
        }



        public string IM_Version
        {
            get
            {
                // Major 1 and minor 0 give "1.0".
                return string.Format("{0}.{1}", Im0.IM_Version.IM_Version_Major, Im0.IM_Version.IM_Version_Minor);
            }
        }
    }
}
