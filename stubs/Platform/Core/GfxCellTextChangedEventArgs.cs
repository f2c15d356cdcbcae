// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GfxCellTextChangedEventArgs : System.EventArgs
    {
        public string OldText { get; set; }

        public object NewText { get; set; }
    }
}
