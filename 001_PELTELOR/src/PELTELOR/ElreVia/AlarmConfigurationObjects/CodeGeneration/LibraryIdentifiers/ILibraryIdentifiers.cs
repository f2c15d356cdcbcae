/*
 * Supplies library identifier strings through one property per identifier, so code generation can
 * obtain them without hard-coding each name.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    public interface ILibraryIdentifiers
    {
        string AlarmState { get; }

        string ExpressionObservationType { get; }

        string ChangeObservationType { get; }

        string ValueTypeBundle { get; }

        string AlarmStorageRow { get; }

        string LatchVariable { get; }

        string PlaceholderInfo { get; }

        string AlarmGlobals { get; }
    }
}
