// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>The names and types of the parameters of a box, in pin order.</summary>
    public interface IParamList
    {
        string[] Names { get; }

        string[] Types { get; }

        void InsertParam(int index, string name, string type);

        void AppendParam(string name, string type);

        void RemoveParam(int index);
    }
}
