// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ContentChangedEventArgs : System.EventArgs
    {
        public int Length { get; set; }

        public int Offset { get; set; }
    }
}
