// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFactory
    {
        string Description { get; }

        string Name { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        Control CreateControl();

        IInputAction CreateInputAction();

        bool IsAvailable(IVisualElem elemToConf, string configurationEvent);
    }
}
