// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayType : IType
    {
        IType Base { get; }

        IArrayDimension[] Dimensions { get; }
    }
}
