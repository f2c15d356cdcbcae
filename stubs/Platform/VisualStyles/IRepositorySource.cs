// Stand-in for the platform's visualization styles repository: a folder the styles are kept in.
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IRepositorySource
    {
        string Name { get; }

        string GetFilePath(IIdentification identification);

        string RootFolder { get; }

        bool Internal { get; }
    }
}
