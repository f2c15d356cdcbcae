// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IControl
    {
        bool IsHandleCreated { get; }

        void Focus();

        void Invoke(System.Action arg0);
    }
}
