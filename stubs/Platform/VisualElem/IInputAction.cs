// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputAction
    {
        string Clone();

        void Save(System.Windows.Forms.Control control);

        void Load(System.Windows.Forms.Control control, PELTELOR.ElreVia.VisualElem.IVisualElem elemToConf);
    }
}
