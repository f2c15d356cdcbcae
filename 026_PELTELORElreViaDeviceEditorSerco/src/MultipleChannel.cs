using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A group of channels of a function group: their number, width and names.
    /// </summary>
    public class MultipleChannel
    {
        public ushort uiChannelNbr;
        public ushort uiChannelWidth;
        public string stUniqueName;
        public string stStructureName;
        public List<string> liChannelNames = new List<string>();
        public List<string> liGlobalConditions = new List<string>();
    }
}
