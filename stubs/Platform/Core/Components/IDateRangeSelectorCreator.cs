// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IDateRangeSelectorCreator
    {
        string AttachedElementInstanceName { get; set; }

        object Resolution { get; set; }

        Rectangle Position { get; set; }

        void SetFont(Font arg0, Color black);
    }
}
