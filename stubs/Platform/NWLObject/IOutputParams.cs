// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOutputParams
    {
        string[] Names { get; }

        string[] Types { get; }

        void InsertParam(int i, string stNewName, string stOutputType);

        void RemoveParam(int i);

        void AppendParam(string name, string type);
    }
}
