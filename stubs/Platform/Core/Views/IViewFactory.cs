// Stand-in for the platform's views: creates a view; the frame finds it by its type guid.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IViewFactory
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        IView Create();
    }
}
