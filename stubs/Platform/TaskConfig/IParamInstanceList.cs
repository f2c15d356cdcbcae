// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IParamInstanceList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TaskConfig.IParamInstance>
    {
        PELTELOR.ElreVia.TaskConfig.IParamInstance AddNewParameter();

        object FindParameter(string name);

        void Remove(PELTELOR.ElreVia.TaskConfig.IParamInstance instance);

        PELTELOR.ElreVia.TaskConfig.IParamInstanceList ShallowCopy();
    }
}
