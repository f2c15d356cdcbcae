// Stand-in for the platform's gateway tree: what a node of a network tree shows (its text, tool
// tip, font style and picture).
using System.Drawing;

namespace PELTELOR.ElreVia.OnlineUI.GatewayTree
{
    public class NetworkNodeData
    {
        public NetworkNodeData(string stText, string stToolTip, FontStyle fontStyle, int nImageIndex)
        {
            Text = stText;
            ToolTip = stToolTip;
            FontStyle = fontStyle;
            ImageIndex = nImageIndex;
        }

        public string Text { get; private set; }

        public string ToolTip { get; private set; }

        public FontStyle FontStyle { get; private set; }

        public int ImageIndex { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
