// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCParamaterViewFactory
    {
        PELTELOR.ElreVia.Core.Components.ICFCParameterView Create();

        bool AccecptsObject(System.Type arg0);
    }
}
