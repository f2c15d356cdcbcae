// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class TreeTableViewColumn
    {
        public object Tag { get; set; }

        public HorizontalAlignment TextAlign { get; set; }
    }
}
