// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITimeSelectorCreator
    {
        string AttachedElementInstanceName { get; set; }

        long[] Times { get; set; }

        object Resolution { get; set; }

        string Text { get; set; }

        Rectangle Position { get; set; }
    }
}
