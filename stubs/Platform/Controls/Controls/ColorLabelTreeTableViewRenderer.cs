// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorLabelTreeTableViewRenderer
    {
        public static ITreeTableViewRenderer ColorLabel { get; set; }
    }
}
