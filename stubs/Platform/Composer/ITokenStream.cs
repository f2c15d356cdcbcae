// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface ITokenStream
    {
        int CurrentColumn { get; }

        int CurrentLine { get; }

        bool HasToken { get; }

        void Consume();

        IMToken Peek();
    }
}
