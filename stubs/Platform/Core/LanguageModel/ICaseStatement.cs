// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICaseStatement
    {
        IExprement Else { get; }

        ICase[] Cases { get; }

        IExprement Switch { get; }
    }
}
