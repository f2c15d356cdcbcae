// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICaseStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExprement Else { get; }

        PELTELOR.ElreVia.Core.ICase[] Cases { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement Switch { get; }
    }
}
