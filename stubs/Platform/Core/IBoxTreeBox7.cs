// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IBoxTreeBox7 : PELTELOR.ElreVia.Core.Objects.IBoxTreeBox6
    {
        PELTELOR.ElreVia.Core.Objects.ISTSnippet STSnippet { get; }

        PELTELOR.ElreVia.Core.IMainOutputIndex MainOutputIndex { get; }
    }
}
