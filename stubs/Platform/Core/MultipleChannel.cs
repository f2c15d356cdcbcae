// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MultipleChannel
    {
        public MultipleChannel()
        {
        }
        public System.Collections.Generic.IList<string> liGlobalConditions { get; set; }

        public System.Collections.Generic.List<string> liChannelNames { get; set; }

        public string stUniqueName { get; set; }

        public ushort uiChannelWidth { get; set; }

        public ushort uiChannelNbr { get; set; }

        public string stStructureName { get; set; }
    }
}
