// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICase
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExprement Controlled { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement Label { get; }
    }
}
