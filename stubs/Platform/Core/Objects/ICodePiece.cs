// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICodePiece
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation Destination { get; }

        byte[] Code { get; }
    }
}
