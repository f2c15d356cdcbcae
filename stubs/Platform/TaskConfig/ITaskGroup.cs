// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskGroup
    {
        int Core { get; set; }

        string Groupname { get; set; }

        bool DefaultGroup { get; }

        bool Editable { get; set; }
    }
}
