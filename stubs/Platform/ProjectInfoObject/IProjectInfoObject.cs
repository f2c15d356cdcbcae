// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface IProjectInfoObject
    {
        System.Collections.Generic.IEnumerable<string> Keys { get; }

        object GetValue(string providesElements);

        void PutValue(string arg0, object company);

        bool ContainsValue(string providesElements);
    }
}
