// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class TreeTableViewColumn
    {
        public object Tag { get; set; }

        public System.Windows.Forms.HorizontalAlignment TextAlign { get; set; }
    }
}
