// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Forms
{
    public interface IDisplayMessage
    {
        void Error(string message);

        void Information(string message);
    }
}
