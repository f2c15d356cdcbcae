// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITargetLanguageSpecials
    {
        object PrintStacktrace { get; }

        object ConsoleWriteLine { get; }

        object CatchException { get; }

        object NativeStringType { get; }

        object HashtableAccessSuffix { get; }

        object HashtableAccessPrefix { get; }

        object HashtableContainsKeyMethod { get; }

        object ObjectType { get; }

        object HashtableType { get; }

        object StringEqualsMethod { get; }

        object StringToLowerMethod { get; }
    }
}
