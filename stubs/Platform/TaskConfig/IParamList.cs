// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IParamList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TaskConfig.IParameterBase>
    {
        object FindParameter(string stName);
    }
}
