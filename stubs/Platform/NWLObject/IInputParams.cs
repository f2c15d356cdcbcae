// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IInputParams
    {
        string[] Names { get; }

        string[] Types { get; }

        void InsertParam(int index, string name, string type);

        void AppendParam(string name, string type);

        void RemoveParam(int nIndex);
    }
}
