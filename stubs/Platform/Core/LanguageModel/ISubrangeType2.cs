// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISubrangeType2 : PELTELOR.ElreVia.Core.LanguageModel.ISubrangeType
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType BaseType { get; }
    }
}
