// Stand-in for Telerik.Windows.Diagrams.Core.IGraphSource (Telerik's diagrams): the items and links
// a diagram shows.
using System.Collections;
using System.Collections.Generic;

namespace Telerik.Windows.Diagrams.Core
{
    public interface IGraphSource
    {
        IEnumerable Items { get; }

        IEnumerable<ILink> Links { get; }
    }
}
