// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICodePiece2 : PELTELOR.ElreVia.Core.Objects.ICodePiece
    {
        byte[] Code { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation Destination { get; }
    }
}
