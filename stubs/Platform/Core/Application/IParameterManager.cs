// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Application
{
    public interface IParameterManager
    {
        PELTELOR.ElreVia.Core.Application.IAllParameters GetAllParameters(PELTELOR.ElreVia.Utilities.ParameterOrigin manual, PELTELOR.ElreVia.Core.Components.ICFCElement4 element);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.CFCObject.ICFCParameter2> GetAllParameters(PELTELOR.ElreVia.Utilities.ParameterOrigin project);
    }
}
