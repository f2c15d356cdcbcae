// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFactory
    {
        string Description { get; }

        string Name { get; }

        System.Drawing.Icon SmallIcon { get; }

        System.Drawing.Icon LargeIcon { get; }

        System.Windows.Forms.Control CreateControl();

        PELTELOR.ElreVia.VisualElem.IInputAction CreateInputAction();

        bool IsAvailable(PELTELOR.ElreVia.VisualElem.IVisualElem elemToConf, string configurationEvent);
    }
}
