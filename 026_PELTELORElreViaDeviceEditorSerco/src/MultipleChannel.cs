using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class MultipleChannel
    {
        public MultipleChannel()
        {
        }
        public IList<string> liGlobalConditions { get; set; }

        public List<string> liChannelNames { get; set; }

        public string stUniqueName { get; set; }

        public ushort uiChannelWidth { get; set; }

        public ushort uiChannelNbr { get; set; }

        public string stStructureName { get; set; }
    }
}
