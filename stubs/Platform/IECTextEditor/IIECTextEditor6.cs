// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IIECTextEditor6 : IIECTextEditor5
    {
        bool ShowPrecompileErrors { get; set; }
    }
}
