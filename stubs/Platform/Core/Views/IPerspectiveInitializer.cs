// Stand-in for the platform's frame: opens the views that a perspective starts with.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IPerspectiveInitializer
    {
        IEnumerable<IView> OpenViews(IPerspective perspective);

        bool ShouldRemainOpen(IPerspective perspective, IView view);
    }
}
