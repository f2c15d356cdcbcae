// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObjectProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {
        bool DownloadForVisu { get; }
    }
}
