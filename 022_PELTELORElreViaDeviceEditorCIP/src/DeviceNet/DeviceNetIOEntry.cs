using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// stores the data for input and output objects
    /// </summary>
    public class DeviceNetIOEntry
    {
        /// <summary>
        /// stores the name of the input or output object
        /// </summary>
        public string stName = string.Empty;
        /// <summary>
        /// stores the help string
        /// </summary>
        public string stHelp = string.Empty;
        /// <summary>
        /// stores the overall size of the data
        /// </summary>
        public UInt16 uiSize;
        /// <summary>
        /// defines which connection type this connection is backward compatible to.
        /// This field also defines the possible connection points in the device
        /// </summary>
        public DeviceNetConnection.ConnectionType eCompatibilityField;
        /// <summary>
        /// stores the significant bits of the io entry, some connections do not use all the bits in the IO Entry
        /// </summary>
        public UInt16 uiSignificantBits;
        /// <summary>
        /// stores the connection path size
        /// </summary>
        public UInt16 uiConnectionPathSize;
        /// <summary>
        /// stores the connection path
        /// </summary>
        public EPath ConnectionPath;

        /// <summary>
        /// parses the eds section for an io entry line
        /// </summary>
        /// <param name="stLine">the eds file line</param>
        /// <returns>true if the line was parsed successfully; otherwise false</returns>
        public bool ParseIOEntryLine(string stLine, CIPEDSFile edsfile)
        {
            // Fields by position: size, significant bits, compatibility mask, name, path size,
            // packed path, help; success needs all seven.
            string[] stStrings = CIPHelper.SplitLine(stLine);

            int iCurIndex = 0;
            System.Globalization.NumberStyles numstyle = System.Globalization.NumberStyles.None;
            foreach (string stString in stStrings)
            {
                // Only numeric fields use the trimmed, lower-cased text; name, path and help below
                // read the raw field so their case is kept.
                string stCurString = stString.Trim().ToLowerInvariant();
                if (stCurString.StartsWith("0x"))
                {
                    numstyle = System.Globalization.NumberStyles.HexNumber;
                    stCurString = stCurString.Replace("0x", "");
                }
                else
                {
                    numstyle = System.Globalization.NumberStyles.Integer;
                }
                switch (iCurIndex)
                {
                    case 0:
                        // A failed parse writes 0 into the field through the out parameter.
                        UInt16.TryParse(stCurString, numstyle, null, out uiSize);
                        break;
                    case 1:
                        UInt16.TryParse(stCurString, numstyle, null, out uiSignificantBits);
                        break;
                    case 2:
                        {
                            UInt16 usValue = 0;
                            UInt16.TryParse(stCurString, numstyle, null, out usValue);
                            // Masked to the five connection flags, as for the connection's own
                            // compatibility field.
                            usValue &= 0x1F;
                            eCompatibilityField = (DeviceNetConnection.ConnectionType)usValue;
                        }
                        break;
                    case 3:
                        stName = stString.Replace("\"", "");
                        break;
                    case 4:
                        UInt16.TryParse(stCurString, numstyle, null, out uiConnectionPathSize);
                        break;
                    case 5:
                        ConnectionPath = new EPath(EPath.EPathType.PACKED);
                        // A path that cannot be read rejects the whole line, although fields
                        // already parsed stay set.
                        if (!ConnectionPath.SetEPath(stString.Replace("\"", ""), true))
                        {
                            return false;
                        }
                        break;
                    case 6:
                        stHelp = stString.Replace("\"", "");
                        // The help text is the last field read; anything after it is ignored.
                        return true;
                }
                iCurIndex++;
            }
            return false;
        }

        /// <summary>
        /// Gets a string out of this object. Will be used in UI lists and combo boxes.
        /// </summary>
        /// <returns>a string for this object</returns>
        public override string ToString()
        {
            return stName;
        }

        /// <summary>
        /// Checks if two objects are identical
        /// </summary>
        /// <param name="obj">the object to compare</param>
        /// <returns>true, if the two elements are identical; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            try
            {
                if (obj != null)
                {
                    DeviceNetIOEntry second = obj as DeviceNetIOEntry;
                    if (second != null)
                    {
                        // Two entries count as equal when path and name match; size, bits and help
                        // are not compared. A null ConnectionPath throws, and the catch turns that
                        // into false.
                        return second.ConnectionPath.Equals(this.ConnectionPath) && second.stName.Equals(this.stName);
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the hashcode
        /// </summary>
        /// <returns>the hashcode</returns>
        public override int GetHashCode()
        {
            // Hash stays per instance while Equals compares values, so entries that are equal can
            // still hash differently in hash-based collections.
            return base.GetHashCode();
        }

        /// <summary>
        /// Fills the own data with the data from the original. This function
        /// does not change the corresponding path and name
        /// </summary>
        /// <param name="original">the original to take the data from</param>
        public void CloneOnlyEDSData(DeviceNetIOEntry original)
        {
            // Nothing is done when copying from itself or from null.
            if ((ReferenceEquals(this, original)) || (original == null))
            {
                return;
            }
            eCompatibilityField = original.eCompatibilityField;
            uiSignificantBits = original.uiSignificantBits;
        }

        /// <summary>
        /// Fills the own data with the data from the original
        /// </summary>
        /// <param name="original">the original to take the data from</param>
        public void Clone(DeviceNetIOEntry original)
        {
            uiSize = original.uiSize;
            eCompatibilityField = original.eCompatibilityField;
            uiSignificantBits = original.uiSignificantBits;
            // Throws if the original's name is null; the help text below is null-checked instead.
            stName = (string)original.stName.Clone();
            uiConnectionPathSize = original.uiConnectionPathSize;
            if (original.ConnectionPath != null)
            {
                ConnectionPath = new EPath();
                ConnectionPath.Clone(original.ConnectionPath);
            }
            else
            {
                ConnectionPath = null;
            }
            if (original.stHelp != null)
            {
                stHelp = (string)original.stHelp.Clone();
            }
            else
            {
                stHelp = string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets if the IoEntry is a User defined connection point
        /// </summary>
        public bool IsUserDefinedIoEntry
        {
            get
            {
                // An entry is user defined only when both name and help carry the marker text.
                return (stName.Equals(Strings.UserDefinedPath) && stHelp.Equals(Strings.UserDefinedPath));
            }
            // The assigned value is ignored; any assignment, true or false, turns the entry into a
            // user-defined one.
            set
            {
                stName = Strings.UserDefinedPath;
                stHelp = Strings.UserDefinedPath;
                if (ConnectionPath == null)
                {
                    ConnectionPath = new EPath();
                }
                uiSignificantBits = 0;
                // All types except MULTICAST_POLL are allowed for a user-defined entry.
                eCompatibilityField = DeviceNetConnection.ConnectionType.POLLED |
                    DeviceNetConnection.ConnectionType.STROBED |
                    DeviceNetConnection.ConnectionType.COS |
                    DeviceNetConnection.ConnectionType.CYCLIC;
            }
        }
    }
}
