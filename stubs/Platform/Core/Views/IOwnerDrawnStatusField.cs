// Stand-in for the platform's frame: a status bar field that draws itself.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IOwnerDrawnStatusField : IStatusField
    {
        bool NeedsRedraw { get; }

        void Draw(Graphics g, Rectangle rect);
    }
}
