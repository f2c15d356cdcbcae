// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IParamInstance
    {
        string Name { get; set; }

        string Value { get; set; }

        string Description { get; set; }

        string XMLId { get; set; }
    }
}
