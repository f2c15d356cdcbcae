// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor2 : ISingleLineIECTextEditor
    {
    }
}
