// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IIECTextEditor4 : IIECTextEditor3
    {
        bool ControlReturnForNewline { get; set; }
    }
}
